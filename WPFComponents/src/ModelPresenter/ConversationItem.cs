/*
 * Wraps a conversation message or call model for display. It works out who sent the item (the
 * participant), who else received it, and whether it is incoming or outgoing. The constructors set
 * ModelType, Participant and Receivers once, and reading Participant goes through Fields, so the
 * base field view-models get built at that point. Direction keeps its default until
 * SetRelativeDirection is called. Both that method and the receiver list compare parties with
 * IsCurrentParticipant against Participant. The runtime type name of the model selects the logic:
 * Call, Email, MMS, SMS and InstantMessage are handled, and any other type leaves Direction
 * untouched.
 */
namespace WPFComponents.ModelPresenter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Data;
    using Data.Fields;
    using Data.Models;
    using Data.Models.TelephonyModels;
    using Logic.DataContent;

    public class ConversationItem : ModelVM
    {
        private bool _showDecodingConfidence;

        public ConversationItem(Model model)
            : base(model)
        {
            this.Initialize();
        }

        public ConversationItem(Model model, int index)
            : base(model, index)
        {
            this.Initialize();
        }

        /// <summary>
        /// Participant is assigned before Receivers. The receiver query is lazy and reads
        /// Participant each time it is enumerated.
        /// </summary>
        private void Initialize()
        {
            this.ModelType = this.Data.GetType();
            this.Participant = this.GetParticipant();
            this.Receivers = this.GetReceivers();
            this.ProfileImage = null;
        }

        public ConversationMessageDirection Direction { get; private set; }

        public DataField ProfileImage { get; private set; }

        public Type ModelType { get; private set; }

        public ConversationParticipant Participant { get; private set; }

        public IEnumerable<ConversationParticipant> Receivers { get; private set; }

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool ShowDecodingConfidence
        {
            get
            {
                return this._showDecodingConfidence;
            }

            set
            {
                this._showDecodingConfidence = value;
                this.OnPropertyChanged("ShowDecodingConfidence");
            }
        }

        public void SetRelativeDirection(ConversationItem message)
        {
            // Branches on the type's Name rather than the type itself, so a model type with any
            // other name matches no case.
            string modelTypeName = this.ModelType.Name;
            switch (modelTypeName)
            {
                case "InstantMessage":
                    this.Direction = ConversationMessageDirection.Unknown;
                    break;

                case "Call":
                    var call = this.Data as Call;
                    // A model named Call that is not a Call leaves Direction as it was.
                    if (call == null)
                        return;

                    // Without a known call type, the direction comes from the first party that has
                    // content and a known role. Role From means Incoming, and any other known role
                    // means Outgoing.
                    if (!call.Type.HasContent || call.Type.Value == CallType.Unknown)
                    {
                        var party = call.Parties.FirstOrDefault(p => p.HasContent && p.Role.Value != PartyRole.Unknown);
                        if (party == null)
                        {
                            this.Direction = ConversationMessageDirection.Unknown;
                            break;
                        }

                        this.Direction = party.Role.Value == PartyRole.From ? ConversationMessageDirection.Incoming : ConversationMessageDirection.Outgoing;
                        break;
                    }

                    // Missed, conference-in and transfer calls count as incoming and
                    // conference-out as outgoing. Any other type is Unknown.
                    switch (call.Type.Value)
                    {
                        case CallType.Incoming:
                        case CallType.Missed:
                        case CallType.ConferenceIn:
                        case CallType.Transfer:
                            this.Direction = ConversationMessageDirection.Incoming;
                            break;

                        case CallType.Outgoing:
                        case CallType.ConferenceOut:
                            this.Direction = ConversationMessageDirection.Outgoing;
                            break;

                        default:
                            this.Direction = ConversationMessageDirection.Unknown;
                            break;
                    }

                    break;

                case "Email":
                case "MMS":
                    var mailMessage = (MailMessage)this.Data;
                    // If the sender matches the participant, this side sent the item (Outgoing).
                    // Otherwise a match with any To recipient means Incoming.
                    if (this.IsCurrentParticipant(mailMessage.From.Value))
                        this.Direction = ConversationMessageDirection.Outgoing;
                    else if (mailMessage.To.GetValues<Party>(true).Any(this.IsCurrentParticipant))
                        this.Direction = ConversationMessageDirection.Incoming;
                    else
                        this.Direction = ConversationMessageDirection.Unknown;

                    break;

                case "SMS":
                    var sms = (SMS)this.Data;
                    // Known statuses return at once, and any other status falls back to the
                    // timeline direction.
                    switch (sms.Status.Value)
                    {
                        case MessageStatus.Received:
                            this.Direction = ConversationMessageDirection.Incoming;
                            return;
                        case MessageStatus.Sending:
                        case MessageStatus.SendFailed:
                        case MessageStatus.Sent:
                            this.Direction = ConversationMessageDirection.Outgoing;
                            return;
                    }

                    // Only reached for statuses other than those above. The timeline direction is
                    // compared by enum name, and any value other than BiDirectional or Incoming,
                    // null included, gives Outgoing.
                    var strDirection = (string)sms.GetTimeLineFieldValue(TimeLineFields.Direction);
                    if (strDirection == TimeLineDirections.BiDirectional.ToString())
                    {
                        var parties = sms.Parties.GetValues<Party>(true);
                        // For a bidirectional SMS, a party matching the participant makes it
                        // Incoming, and no match makes it Outgoing.
                        this.Direction = parties.Any(this.IsCurrentParticipant) ? ConversationMessageDirection.Incoming : ConversationMessageDirection.Outgoing;
                    }
                    else if (strDirection == TimeLineDirections.Incoming.ToString())
                    {
                        this.Direction = ConversationMessageDirection.Incoming;
                    }
                    else
                    {
                        this.Direction = ConversationMessageDirection.Outgoing;
                    }

                    break;
            }
        }

        /// <summary>
        /// Gets a list of ConversationParticipants representing secondary receviers
        /// </summary>
        /// <returns></returns>
        private IEnumerable<ConversationParticipant> GetReceivers()
        {
            // Runs lazily, so the participant filter is evaluated again on every enumeration of
            // Receivers. Only Email and MMS models yield anything.
            string modelTypeName = this.ModelType.Name;
            if (modelTypeName == "InstantMessage" || modelTypeName == "Call" || modelTypeName == "SMS")
                yield break;

            if (modelTypeName != "Email" && modelTypeName != "MMS")
                yield break;

            var message = (MailMessage)this.Data;
            if (!message.To.HasContent)
                yield break;

            foreach (var receiver in message.To.GetValues<Party>(true))
            {
                // The participant itself is never listed among the receivers.
                if (this.IsCurrentParticipant(receiver))
                    continue;

                yield return new ConversationParticipant(receiver);
            }
        }

        private ConversationParticipant GetParticipant()
        {
            FieldVM field;

            // Prefers the first party with an identifier or a name. If none has either, it falls
            // back to the first party, which may be null and is then replaced by an empty Party.
            if (this.Fields.TryGetValue("Parties", out field))
            {
                var parties = field.Instance.GetValues<Party>(true);
                var party = parties.FirstOrDefault(p => p.Identifier.HasContent || p.Name.HasContent);

                return party != null
                           ? new ConversationParticipant(party)
                           : new ConversationParticipant(parties.FirstOrDefault());
            }

            // Without a Parties field, a From field holding a single model supplies the
            // participant. Any other field kind falls through to an empty participant.
            if (this.Fields.TryGetValue("From", out field))
            {
                var f = field as ModelFieldVM;
                if (f != null)
                    return new ConversationParticipant((Party)f.ModelVM.Data);
            }

            return new ConversationParticipant(null);
        }

        private bool IsCurrentParticipant(Party party)
        {
            // A party counts as empty when it is null or when neither Identifier nor Name has
            // content.
            bool isEmptyParty = party == null || !(party.Identifier.HasContent || party.Name.HasContent);
            bool isEmptyParticipant = this.Participant.Party == null ||
                                      !(this.Participant.Party.Identifier.HasContent ||
                                        this.Participant.Party.Name.HasContent);

            // Two empty parties match each other, and an empty party never matches a non-empty
            // one. Two non-empty parties match only when both their Identifier values and their
            // Name values are equal.
            if (isEmptyParty && isEmptyParticipant)
                return true;

            return !isEmptyParty && !isEmptyParticipant &&
                   party.Identifier.Value == this.Participant.Party.Identifier.Value &&
                   party.Name.Value == this.Participant.Party.Name.Value;
        }
    }
}
