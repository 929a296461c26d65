/*
 * Builds a title for a conversation by matching the model's exact runtime type name and taking the
 * counterpart's identifier and name from its parties, a from-field or a from-party. The three
 * private helpers share one pattern. When they find a label, they format it into the
 * ConversationViewTitleWith resource together with the type's plural name from ViewModelService;
 * otherwise only the plural name goes into the conversation-caption resource. Chat instead lists
 * its distinct senders in a window-title resource. Any exception is logged and turns into an empty
 * string, so a failing binding shows blank text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Common.Resources;
using Data.Fields;
using Data.Models;

namespace WPFComponents.MessageConversationView
{
    using ViewModels = global::ViewModels;

    public class ModelToConverserNameConverter : IValueConverter
    {
        #region Methods
        /// <summary>
        /// Uses the first party whose role is set and equals role and whose identifier is set. For
        /// example, identifier 555 with name Desk gives the label "555 Desk", and with no name just
        /// "555". A null or empty collection returns an empty string, not the caption.
        /// </summary>
        private string GetFromParties(MultiModelField<Party> parties, PartyRole role, Type dataType)
        {
            string fromOrTo = string.Empty;

            if (parties != null && parties.Count > 0)
            {
                var fromParty = parties.FirstOrDefault((p) => p.Role.HasContent && p.Role.Value == role && p.Identifier.HasContent);

                if (fromParty != null)
                {
                    fromOrTo = fromParty.Name.HasContent ? string.Format("{0} {1}", fromParty.Identifier.Value, fromParty.Name.Value) : fromParty.Identifier.Value;
                }

                if (!string.IsNullOrEmpty(fromOrTo))
                {
                    return string.Format(ResourceService.GetString("ConversationViewTitleWith"), ViewModels.ViewModelService.GetPluralName(dataType), fromOrTo);
                }
                else
                {
                    return string.Format(ResourceService.GetString("WPFComponentsMessageConversationViewConversationCaption"), ViewModels.ViewModelService.GetPluralName(dataType));
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// field must not be null, because HasContent is read directly. An empty value falls back
        /// to the caption, whether the field lacks content or holds an empty string.
        /// </summary>
        private string GetFromField(Field<string> field, Type dataType)
        {
            string phoneNumber = string.Empty;

            if (field.HasContent)
            {
                phoneNumber = field.Value;
            }

            if (string.IsNullOrEmpty(phoneNumber))
            {
                return string.Format(ResourceService.GetString("WPFComponentsMessageConversationViewConversationCaption"), ViewModels.ViewModelService.GetPluralName(dataType));
            }
            else
            {
                return string.Format(ResourceService.GetString("ConversationViewTitleWith"), ViewModels.ViewModelService.GetPluralName(dataType), phoneNumber);
            }
        }

        private string GetFromParty(Party party, Type dataType)
        {
            string email = "";

            if (party != null && party.HasContent)
            {
                bool hasIdentifierAndName = party.Identifier.HasContent && party.Name.HasContent;
                // Identifier 555 with name Desk gives "555 (Desk)". When only one of the two is
                // present, that part stands alone without parentheses.
                email = (party.Identifier.HasContent ? party.Identifier.Value : "") + (hasIdentifierAndName ? " (" : "") + (party.Name.HasContent ? party.Name.Value : "") + (hasIdentifierAndName ? ")" : "");
            }

            if (string.IsNullOrEmpty(email))
            {
                return string.Format(ResourceService.GetString("WPFComponentsMessageConversationViewConversationCaption"), ViewModels.ViewModelService.GetPluralName(dataType));
            }
            else
            {
                return string.Format(ResourceService.GetString("ConversationViewTitleWith"), ViewModels.ViewModelService.GetPluralName(dataType), email);
            }
        } 
        #endregion

        #region IValueConverter
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            try
            {
                Data.Models.Model conversation =
                    value as  Data.Models.Model;

                if (conversation == null)
                {
                    return "";
                }

                // Matching uses the exact class name, so a subclass of these models falls through
                // to the default empty string.
                String converserType = conversation.GetType().Name;

                switch (converserType)
                {
                    case "SMS":
                        // SMS titles use the To party, while calls use the From party.
                        return GetFromParties(((SMS)conversation).Parties, PartyRole.To, conversation.GetType());
                    case "Call":
                        return GetFromParties(((Data.Models.TelephonyModels.Call)conversation).Parties, PartyRole.From, conversation.GetType());
                    case "Email":
                        // When From has no content, an empty Field is passed, and GetFromField
                        // turns it into the caption.
                        return GetFromField(((Email)conversation).From.HasContent ? ((Email)conversation).From.Value.Identifier : new Field<string>(""), conversation.GetType());
                    case "MMS":
                        return GetFromField(((MMS)conversation).From.HasContent ? ((MMS)conversation).From.Value.Identifier : new Field<string>(""), conversation.GetType());
                    case "Chat":
                        {
                            string visibleUsers = "";
                            if (((Chat)conversation).Messages.Count() > 0)
                            {
                                // Senders a, b, a give "a, b": messages without a From are skipped
                                // and a repeated identifier is listed once.
                                visibleUsers = string.Join(", ", (((Chat)conversation).Messages.Where(m => m.From.HasContent)
                                                         .Select(i => i.From.Value.Identifier.Value))
                                                         .Distinct()
                                                         .ToArray());
                            }
                            // With no messages, the title is formatted with an empty user list.
                            return string.Format(ResourceService.GetString("WPFComponentsConversationViewConversationWindowTitle"), visibleUsers);
                            
                        }
                    
                    case "InstantMessage":
                        return GetFromParty((((InstantMessage)conversation).From.Value), conversation.GetType());
                    default:
                        return "";
                }

            }
            catch (Exception ex)
            {
                // Writes the exception type and message as a trace warning and to the service log
                // before returning blank text.
                global::Services.Trace.TraceService.Trace(global::Services.Trace.TraceLevel.Warning, "{0}: {1}", ex.GetType().Name, ex.Message);
                global::Services.Logger.ServiceLog.Error(ex);
                return "";
            }
        }

        /// <summary>
        /// Only one-way bindings can use this converter, because converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
