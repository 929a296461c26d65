using System.Collections.Generic;
using System.Linq;
using Data.Fields;
using Data.Models.LocationModels;
using Services;
using Utils.Types;

namespace Data.Models
{
    /// <summary>
    /// A message of a chat application. Its direction follows the sender's role: From is incoming,
    /// To outgoing. Messages are grouped by the application they came from.
    /// </summary>
    [Model(false)]
    [CategorizeByProperties("SourceApplication")]
    public class InstantMessage : TimeLineModel, ILocation, IIdentifiable
    {
        public SingleModelField<Party> From { get; protected set; }
        public MultiModelField<Party> To { get; protected set; }
        public Field<string> Subject { get; protected set; }
        public Field<string> Body { get; protected set; }
        public Field<TimeStamp> TimeStamp { get; protected set; }
        public Field<MessageStatus> Status { get; protected set; }
        public Field<TimeStamp> DateDelivered { get; protected set; }
        public Field<TimeStamp> DateRead { get; protected set; }
        public SingleModelField<Attachment> Attachment { get; protected set; }
        public MultiModelField<Attachment> Attachments { get; protected set; }
        public Field<string> SourceApplication { get; protected set; }
        public SingleModelField<Coordinate> Position { get; protected set; }
        public Field<string> PositionAddress { get; protected set; }

        public double? PositionLongitude
        {
            get { return Position.Value == null ? (double?)null : Position.Value.Longitude.Value; }
        }

        public double? PositionLatitude
        {
            get { return Position.Value == null ? (double?)null : Position.Value.Latitude.Value; }
        }

        public bool IsLocationValid
        {
            get { return PositionLongitude != null && PositionLatitude != null; }
        }

        /// <summary>
        /// Status, delivery and read times, attachments and position are not part of the identity.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("From", From);
            yield return new KeyValuePair<string, IField>("To", To);
            yield return new KeyValuePair<string, IField>("Subject", Subject);
            yield return new KeyValuePair<string, IField>("Body", Body);
            yield return new KeyValuePair<string, IField>("SourceApplication", SourceApplication);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
                yield return f;

            yield return new KeyValuePair<string, IField>("From", From);
            yield return new KeyValuePair<string, IField>("To", To);
            yield return new KeyValuePair<string, IField>("Subject", Subject);
            yield return new KeyValuePair<string, IField>("Body", Body);
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Status", Status);
            yield return new KeyValuePair<string, IField>("DateDelivered", DateDelivered);
            yield return new KeyValuePair<string, IField>("DateRead", DateRead);
            yield return new KeyValuePair<string, IField>("Attachment", Attachment);
            yield return new KeyValuePair<string, IField>("Attachments", Attachments);
            yield return new KeyValuePair<string, IField>("SourceApplication", SourceApplication);
            yield return new KeyValuePair<string, IField>("Position", Position);
            yield return new KeyValuePair<string, IField>("PositionAddress", PositionAddress);
        }

        public override string GetTimeLineField(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return "TimeStamp";
                case TimeLineFields.TableDescription:
                    return "Body";
            }
            return base.GetTimeLineField(field);
        }

        public override object GetTimeLineFieldValue(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return TimeStamp.Value;
                case TimeLineFields.TableDescription:
                case TimeLineFields.GraphicDescription:
                    return Body.Value;
                case TimeLineFields.Direction:
                    if (From.Value == null)
                        return TimeLineDirections.Unknown.ToString();
                    if (From.Value.Role.Value == PartyRole.From)
                        return TimeLineDirections.Incoming.ToString();
                    if (From.Value.Role.Value == PartyRole.To)
                        return TimeLineDirections.Outgoing.ToString();
                    return TimeLineDirections.Unknown.ToString();
                case TimeLineFields.Party:
                    // The sender first, then the recipients, each as Party.ToString gives it.
                    var parties = new List<string>();
                    if (From.Value != null)
                        parties.Add(From.Value.ToString());
                    foreach (Party party in To)
                        parties.Add(party.ToString());
                    return parties;
                case TimeLineFields.Attachments:
                    // The single attachment first, then the list; always a new list.
                    var attachments = new List<Attachment>();
                    if (Attachment.HasContent)
                        attachments.Add(Attachment.Value);
                    attachments.AddRange(Attachments.Cast<Attachment>());
                    return attachments;
                case TimeLineFields.Position:
                    return Position.ToString();
                case TimeLineFields.PositionAddress:
                    return PositionAddress.ToString();
            }
            return base.GetTimeLineFieldValue(field);
        }

        public override string __repr__()
        {
            return ToString();
        }
    }
}
