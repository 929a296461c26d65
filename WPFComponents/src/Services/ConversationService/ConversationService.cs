/*
 * Builds and opens conversation documents for a selected model. OpenConversation asks
 * GetConversationData to gather the items related to the model from its project, wraps them in a
 * ConversationDocument titled from the converser's type and index, and hands it to DocumentService
 * under the project's guid. A static dictionary maps each model id to the document guid it was
 * first opened with, so opening the same model again reuses that guid. GetConversationData picks
 * how to gather items from the model's type name, orders them by timestamp, wraps them as
 * conversation items and numbers the participants through GetParticipants or
 * GetParticipantsFromChat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data;
using Data.Models;
using Data.Models.TelephonyModels;
using Logic.Services.Project;
using Utils;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using WPFComponents.Core;
using WPFComponents.DataDisplay.ConversationView;
using WPFComponents.MessageConversationView;
using WPFComponents.ModelPresenter;
using WPFComponents.ModelPresenter.FactoryVM;
using WPFComponents.Services.Document;
using PartyUtils = WPFComponents.MessageConversationView.PartyUtils;

namespace WPFComponents.Services.ConversationService
{
    /// <summary>
    /// This service handles the opening and displaying of conversations
    /// </summary>
    public static class ConversationService
    {
        /// <summary>
        /// Maintains the guids of opened conversations
        /// </summary>
        static Dictionary<Guid, Guid> _openedDocumentsGuids = new Dictionary<Guid, Guid>();

    /// <summary>
    /// Presents one ConversationDataModel as a document whose name and guid are fixed when it is
    /// constructed.
    /// </summary>
    public class ConversationDocument : IDocument, INamed
    {
        private readonly ConversationDataModel _conversationDataModel;
        private readonly string _documentName;
        public ConversationDocument(Guid guid, ConversationDataModel conversationDataModel, string documentName)
        {
            _documentName = documentName;
            Guid = guid;
            _conversationDataModel = conversationDataModel;
        }
        public string Name
        {
            get { return _documentName; }
        }
        /// <summary>
        /// Yields the single conversation model whatever displayMethod is passed.
        /// </summary>
        public IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            yield return _conversationDataModel;
        }
        #region IIdentifiable Members
        /// <summary>
        /// Supplied by the caller; OpenConversation passes the stored guid when the model was
        /// opened before, so the same model maps to the same document.
        /// </summary>
        public Guid Guid { get; private set; }
        #endregion
        public event EventHandler NameChanged;
    }

       /// <summary>
       /// Opens a new conversation window for the given Model
       /// </summary>
       /// <param name="projectState">The project the model belongs to (optionally supplied if available)</param>
    public static void OpenConversation(ModelVM currentItem, ProjectState projectState = null)
    {
        // Null means the model has no project or an unsupported type, and nothing is opened.
        ConversationDataModel data = GetConversationData(currentItem);

        if(data == null)
            return;

        Guid guid;
        // hasValue also decides below whether the guid still has to be stored.
        var hasValue = _openedDocumentsGuids.TryGetValue(currentItem.Id, out guid);
        if(!hasValue)
        {
            guid = Guid.NewGuid();
        }

        var isChat = data.Converser.DataTypeName == "Chat";
        // Example: a Chat at index 2 gives its source text, a space, the localized "Model_Chat"
        // string, a space and "#2". At index 0 the "#" and the number are left out, and for
        // non-chat types the source part and its space are empty.
        var title = String.Format("{0}{1}{2} {3}{4}", isChat ? ((Chat) data.Converser.Data).Source.ToString() : "", isChat ? " " : string.Empty, ResourceService.GetString(String.Format("Model_{0}", data.Converser.DataTypeName)), data.Converser.Index == 0 ? String.Empty : "#", data.Converser.Index == 0 ? string.Empty : data.Converser.Index.ToString());
        var documentTitle = ResourceService.GetString("PresentationServicesConversationServiceTitle", new object[] {title});
        var doc = new ConversationDocument(guid, data, documentTitle);

        // find the project state for the model
        var project = projectState ?? ProjectService.GetProjectByEntity(currentItem.Data);
        if(project == null)
            return;

        // The guid is stored only when Open reports a first open and the id is not yet a key, so
        // Dictionary.Add never meets a duplicate key.
        var isFirstOpen = DocumentService.Open(doc, project.Guid);
        if(isFirstOpen && !hasValue)
        {
            _openedDocumentsGuids.Add(currentItem.Id, guid);
        }
    }

       /// <summary>
       /// Retrieves the conversation data for a conversation window
       /// </summary>
    public static ConversationDataModel GetConversationData(ModelVM parentModel)
    {
        // The project is looked up from the entity here, independently of any projectState passed
        // to OpenConversation.
        ProjectState projectState = ProjectService.GetProjectByEntity(parentModel.Data);
        if(projectState == null) return null;

        var modelType = parentModel.DataTypeName;
        var models = new List<Model>();
        // compareToBy ends up true for SMS, Call, Email and MMS and false for InstantMessage and
        // Chat. It is passed both to GetParticipants as validateIdentifier and to
        // ConversationDataModel.
        bool compareToBy = false;
        bool isChat = false;

        switch(modelType)
        {
            case "SMS":
                // Takes the first SMS collection in the data store (First throws if there is none)
                // and finds the messages sharing parties with the parent by identifier. Items
                // without a timestamp sort as DateTime.MinValue, so they come first, and Distinct
                // drops repeated entries.
                models.AddRange(projectState.DataStore.Models.Where(c => c.ModelType == typeof(SMS)).First().
                                             Cast<SMS>().GetConversationWith(parentModel.Data as SMS, model => model.Parties, ComparePartyBy.Identifier,
                                                                             true).OrderBy(a =>  a.TimeStamp.HasContent ? a.TimeStamp.Value.Value.DateTime : DateTime.MinValue).Distinct());
                compareToBy = true;
                break;
            case "InstantMessage":
                // Instant messages compare parties by name and pass false, and compareToBy stays
                // false, so their participants are grouped by raw identifier and name.
                models.AddRange(projectState.DataStore.Models.Where(c => c.ModelType == typeof(InstantMessage)).First().
                                             Cast<InstantMessage>().GetConversationFromTo(parentModel.Data as InstantMessage, model => model.From.Value,
                                                                                          model => model.To, ComparePartyBy.Name, false).OrderBy(a => a.TimeStamp.HasContent ? a.TimeStamp.Value.Value.DateTime : DateTime.MinValue).Distinct());
                break;
            // A chat already holds its messages, so no data store search or Distinct is done; only
            // the ordering by timestamp is applied.
            case "Chat":
                {
                    // seek out the models this chat session relates to
                    var chat = (Chat) parentModel.Data;
                    if(chat.Messages.Any())
                    {
                        models.AddRange(chat.Messages.OrderBy(a => a.TimeStamp.HasContent ? a.TimeStamp.Value.Value.DateTime : DateTime.MinValue));
                    }
                    isChat = true;
                    break;
                }
            case "Call":
                // Calls are gathered like SMS: by shared parties compared by identifier.
                models.AddRange(projectState.DataStore.Models.Where(c => c.ModelType == typeof(Call)).First().
                                                             Cast<Call>().GetConversationWith(parentModel.Data as Call, model => model.Parties, ComparePartyBy.Identifier,
                                                                                              true).OrderBy(a => a.TimeStamp.HasContent ? a.TimeStamp.Value.Value.DateTime : DateTime.MinValue).Distinct());
                compareToBy = true;
                break;
            case "Email":
                // Email and MMS are gathered from their From and To fields, comparing parties by
                // identifier.
                models.AddRange(projectState.DataStore.Models.Where(c => c.ModelType == typeof(Email)).First().
                                                    Cast<Email>().GetConversationFromTo(parentModel.Data as Email, model => model.From.Value,
                                                                                        model => model.To, ComparePartyBy.Identifier, true).OrderBy(a => a.TimeStamp.HasContent ? a.TimeStamp.Value.Value.DateTime : DateTime.MinValue).Distinct());
                compareToBy = true;
                break;
            case "MMS":
                models.AddRange(projectState.DataStore.Models.Where(c => c.ModelType == typeof(MMS)).First().
                                                             Cast<MMS>().GetConversationFromTo(parentModel.Data as MMS, model => model.From.Value,
                                                                                               model => model.To, ComparePartyBy.Identifier, true).OrderBy(a => a.TimeStamp.HasContent ? a.TimeStamp.Value.Value.DateTime : DateTime.MinValue).Distinct());
                compareToBy = true;
                break;
            default:
                // Any other type name yields null, so OpenConversation opens nothing.
                return null;
        }

        var modelsvm = ModelVMFactory.WrapConversationModels(models);
        foreach(var m in modelsvm)
            m.ShowDecodingConfidence = projectState.ContainsGarbage;

        var participants = isChat ? GetParticipantsFromChat((Chat) parentModel.Data, modelsvm) : GetParticipants(modelsvm, compareToBy);

        return new ConversationDataModel(modelsvm, parentModel, participants, compareToBy, projectState.ContainsGarbage);
    }


    /// <summary>
    /// Returns the participants involved in a conversation
    /// </summary>
    private static IEnumerable<ConversationParticipant> GetParticipants(IEnumerable<ConversationItem> items, bool validateIdentifier = false)
    {
        // Collects the sender and receivers of every item and groups equal parties. Each group
        // gets a 1-based index written onto all its instances, so the same party shares one index
        // across items, and only the first instance of each group is returned. Example: items A to
        // B and B to A give groups A and B with indices 1 and 2, and a list of two.
        var participants = new List<ConversationParticipant>();

        // gather all participants
        var allParticipants = items.Select(m => m.Participant).Concat(items.SelectMany(m => m.Receivers));
        // With validateIdentifier the key is the identifier normalized by ValidateNumber;
        // otherwise it is the raw identifier and name joined by "|".
        var grouped = validateIdentifier ? allParticipants.GroupBy(g => PartyUtils.ValidateNumber(g.Party.Identifier.Value)) : allParticipants.GroupBy(g => (g.Party.Identifier + "|" + g.Party.Name));

        var index = 1;
        foreach(var group in grouped)
        {
            participants.Add(group.First());
            foreach(var participant in group)
                participant.Index = index;
            index++;
        }

        return participants;
    }


    /// <summary>
    /// Falls back to GetParticipants with identifier normalization when the chat lists no
    /// participant with content.
    /// </summary>
    private static IEnumerable<ConversationParticipant> GetParticipantsFromChat(Chat chat, IEnumerable<ConversationItem> items)
    {
        // gather all participants
        var participants = chat.Participants.Where(p => p != null && p.HasContent);

        if(!participants.Any())
        {
            return GetParticipants(items, true);
        }

        // gather all participants
        var allParticipants = items.Select(m => m.Participant).Concat(items.SelectMany(m => m.Receivers));
        // Item participants are indexed by normalized number plus name, while the returned list is
        // built from the chat's own participant list under a different key. The two groupings are
        // computed separately.
        var allgrouped = allParticipants.GroupBy(g => PartyUtils.ValidateNumber(g.Party.Identifier.Value) + "|" + g.Party.Name.Value);
        
        var index = 1;
        foreach(var group in allgrouped)
        {
            foreach(var participant in group)
                participant.Index = index;
            index++;
        }
        var grouped = participants.GroupBy(p => (p.Identifier + "|" + p.Name));
        // Each distinct identifier and name pair from the chat becomes a new
        // ConversationParticipant built from its first entry, with false as the second argument.
        return grouped.Select(g => new ConversationParticipant(g.First(), false));
    }
}
}
