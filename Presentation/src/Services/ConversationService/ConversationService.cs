/*
 * Builds and opens conversation views for a model in a project. GetConversationItems picks the
 * kind of conversation by the runtime type name of the model. For SMS and Call it gathers the
 * models of that type that share a party address with the given one. For InstantMessage, Email and
 * MMS it matches sender and recipients by user name, and for Chat it takes the chat's own
 * messages. ConversationDocument wraps such a conversation as an openable document whose single
 * data content is a ConversationDataContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data;
using Data.Store;
using Infrastructure.Interfaces.Data;
using Presentation.Core;
using Data.Conversation;
using Data.Models;
using Data.Models.TelephonyModels;
using Common.Resources;
using TimelineLibrary;
using Presentation.Services.Document;
using ViewModels;
using WPFComponents;
using WPFComponents.MessageConversationView;
using Presentation.Workspace;

namespace Presentation.Services.ConversationService
{
    public static class ConversationService
    {
        public static void OpenConversation(IDocument conversation, ProjectState project)
        {
            // Documents are opened under the project's Guid, which ties the view to that project.
            DocumentService.Open(conversation, project.Guid);
        }

        /// <summary>
        /// Gets conversation items.
        /// </summary>
        /// <param name="parentModel">The parent model which represents the entire conversation.</param>
        /// <param name="project">The project state of this model.</param>
        public static ConversationModel GetConversationItems(Model parentModel, ProjectState project)
        {
            // Dispatch is on the exact class name, so a subclass with a different name ends in the
            // default branch and returns null.
            string modelName = parentModel.GetType().Name;
            switch (modelName)
            {
                #region SMS
                case "SMS":
                    // First() takes the first SMS collection in the data store and throws
                    // InvalidOperationException if the store has none. Items without a timestamp
                    // sort as DateTime.MinValue and come first: stamps of 10:00, none and 09:00
                    // order as none, 09:00, 10:00. Distinct then drops repeated entries.
                    List<SMS> smsList = new List<SMS>
                        (
                        project.DataStore.Models.Where(c => c.ModelType == typeof (SMS)).First()
                        .Cast<SMS>()
                        .GetConversationWith<SMS>(parentModel as SMS, model => model.Parties, ComparePartyBy.Address, true)
                        .OrderBy(a => (a.TimeStamp.HasContent ? a.TimeStamp.Value.Value.DateTime : DateTime.MinValue))
                        .Distinct());

                    return new ConversationModel(smsList, parentModel);
                #endregion

                #region IM
                case "InstantMessage":
                    // Same pattern as SMS, but parties are compared by user name, between the From
                    // value and the To recipients of each message.
                    List<InstantMessage> imList = new List<InstantMessage>
                        (
                        project.DataStore.Models.Where(c => c.ModelType == typeof(InstantMessage)).First()
                        .Cast<InstantMessage>()
                        .GetConversationFromTo<InstantMessage>(parentModel as InstantMessage, 
                                                        model => model.From.Value, 
                                                        model => model.To,
                                                        ComparePartyBy.UserName,
                                                        false)
                        .OrderBy(a => (a.TimeStamp.HasContent ? a.TimeStamp.Value.Value.DateTime : DateTime.MinValue))
                        .Distinct());

                    return new ConversationModel(imList, parentModel);
                #endregion

                case "Chat":
                    // A chat already holds its messages, so the data store is not searched; a chat
                    // without messages yields null instead of an empty conversation.
                    Chat chat = parentModel as Chat;
                    if (chat.Messages.Count() == 0)
                        return null;
                    // Ordered by timestamp like the other kinds, but Distinct is not applied.
                    List<InstantMessage> chatIM = new List<InstantMessage>
                        (chat.Messages.OrderBy(a => (a.TimeStamp.HasContent ? a.TimeStamp.Value.Value.DateTime : DateTime.MinValue)));
                    return new ConversationModel(chatIM, parentModel);

                #region Call
                case "Call":
                    // Calls are matched like SMS, by party address.
                    List<Call> callList = new List<Call>
                        (
                        project.DataStore.Models.Where(c => c.ModelType == typeof(Call)).First()
                        .Cast<Call>()
                        .GetConversationWith<Call>(parentModel as Call, model => model.Parties, ComparePartyBy.Address, true)
                        .OrderBy(a => (a.TimeStamp.HasContent ? a.TimeStamp.Value.Value.DateTime : DateTime.MinValue))
                        .Distinct());

                    return new ConversationModel(callList, parentModel);
                #endregion

                #region Email
                case "Email":
                    // Emails are matched like instant messages, by the user names of sender and
                    // recipients.
                    List<Email> emailList = new List<Email>
                        (
                        project.DataStore.Models.Where(c => c.ModelType == typeof(Email)).First()
                        .Cast<Email>()
                        .GetConversationFromTo<Email>(parentModel as Email, 
                                                        model => model.From.Value, 
                                                        model => model.To,
                                                        ComparePartyBy.UserName,
                                                        false)
                        .OrderBy(a => (a.TimeStamp.HasContent ? a.TimeStamp.Value.Value.DateTime : DateTime.MinValue))
                        .Distinct());

                    return new ConversationModel(emailList, parentModel);
                #endregion

                #region MMS
                case "MMS":
                    // MMS use the same sender and recipient match as email.
                    List<MMS> mmsList = new List<MMS>
                        (
                        project.DataStore.Models.Where(c => c.ModelType == typeof(MMS)).First()
                        .Cast<MMS>()
                        .GetConversationFromTo<MMS>(parentModel as MMS,
                                                        model => model.From.Value,
                                                        model => model.To,
                                                        ComparePartyBy.UserName,
                                                        false)
                        .OrderBy(a => (a.TimeStamp.HasContent ? a.TimeStamp.Value.Value.DateTime : DateTime.MinValue))
                        .Distinct());

                    return new ConversationModel(mmsList, parentModel);
                #endregion
                // Any other model type has no conversation view and yields null.
                default:
                    return null;
            }

        }

        #region IDataContent
        /// <summary>
        /// Carries a conversation and its display name to the document view. Data returns the
        /// object itself, so consumers read Name and Conversation from it.
        /// </summary>
        internal class ConversationDataContent : IDataContent
        {
            private readonly string _name;

            public ConversationDataContent(string name, ConversationModel conversation)
            {
                _name = name;
                Conversation = conversation;
            }

            public string Name { get { return _name; } }

            public ConversationModel Conversation { get; private set;}

            object IDataContent.Data { get { return this; } }
        }
        #endregion
        #region IDocument

        public class ConversationDocument : IDocument, INamed
        {
            private readonly string _name;

            public ConversationDocument(string name, ConversationModel conversation)
            {
                _name = name;
                Conversation = conversation;
                // A fresh Guid is made for each instance, so every document built for the same
                // conversation counts as a separate document.
                Guid = Guid.NewGuid();
            }

            /// <summary>
            /// The title comes from a resource format filled with the plural name of the
            /// converser's type; the name passed to the constructor is used only for the data
            /// content.
            /// </summary>
            public string Name { get { return ResourceService.GetString("PresentationServicesConversationServiceTitle", 
                                                    ViewModelService.GetPluralName(Conversation.Converser.GetType()));  } }

            /// <summary>
            /// Yields exactly one content item, whatever display method is requested.
            /// </summary>
            public IEnumerable<IDataContent> GetDataContents(Infrastructure.DisplayMethod displayMethod)
            {
                yield return new ConversationDataContent(_name, Conversation);
            }

            public Guid Guid { get; private set; }
            private ConversationModel Conversation { get; set; }

            public event EventHandler NameChanged;
        }

        #endregion IDocument
    }
}
