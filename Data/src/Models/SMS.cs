/*
 * SMS is an outer timeline model for a text message with its timestamp, status, parties, folder,
 * service center, body, source and a collection of all timestamps. GetFields reports every field
 * after the base ones. GetUniqueFields reports the timestamp, status, source, folder, body and
 * parties, but not SMSC or AllTimeStamps. The timeline methods use TimeStamp for time and Body for
 * descriptions, infer direction from the folder name and turn the parties into strings. Every
 * other slot is deferred to the base class.
 */
using System.Collections.Generic;
using System.Linq;
using Data.Fields;
using Data.Memory;
using Utils.Types;

namespace Data.Models
{
    [Model(false)]
    [CategorizeByProperties("Folder,Source")]
    public class SMS : TimeLineModel, IMessage
    {
        #region Properties
        // The actual date sent.
        public Field<TimeStamp> TimeStamp { get; protected set; }

        // read or unread
        public Field<MessageStatus> Status { get; protected set; }

        // The phone(s) that is associated with this message - this is normalized since it can be in the wrong field of the data record.
        public MultiModelField<Party> Parties { get; protected set; }

        //the actual folder the message is stored in
        public Field<string> Folder { get; protected set; }

        //SMSC- service center
        public Field<string> SMSC { get; protected set; }

        //the actual message body
        public Field<string> Body { get; protected set; }

        // The extraction that this value was extracted from, if applicable.
        public Field<string> Source { get; protected set; }

        // This field contains all TimeStamps, including TimeStamp and alike. Any change in TimeStamps,
        // should result in changes in the content of this container.
        public MultiModelField<TimeStampEntry> AllTimeStamps { get; protected set; }

        #endregion

        #region GetFields
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Status", Status);
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("Folder", Folder);
            yield return new KeyValuePair<string, IField>("Body", Body);
            yield return new KeyValuePair<string, IField>("Parties", Parties);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
            {
                yield return f;
            }
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Status", Status);
            yield return new KeyValuePair<string, IField>("Parties", Parties);
            yield return new KeyValuePair<string, IField>("Folder", Folder);
            yield return new KeyValuePair<string, IField>("SMSC", SMSC);
            yield return new KeyValuePair<string, IField>("Body", Body);
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("AllTimeStamps", AllTimeStamps);
        }

        public override string GetTimeLineField(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    // The timeline reads time from the TimeStamp field and the table description
                    // from Body; other slots fall to the base class.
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
                    // The sent time is returned as the TimeStamp field's value, and both the table
                    // and graphic descriptions return the body text.
                    return TimeStamp.Value;
                case TimeLineFields.TableDescription:
                case TimeLineFields.GraphicDescription:
                    return Body.Value;
                case TimeLineFields.Direction:
                    // Folder names are compared exactly and case-sensitively. "Inbox" is incoming,
                    // and "Outgoing", "Outbox" and "Sent" are outgoing. A missing folder or any
                    // other name, such as "inbox" or "Drafts", gives Unknown.
                    if (Folder == null || Folder.Value == null) return TimeLineDirections.Unknown.ToString();
                    if (Folder.Value == "Inbox") return TimeLineDirections.Incoming.ToString();
                    if (Folder.Value == "Outgoing" || Folder.Value == "Outbox" || Folder.Value == "Sent")
                        return TimeLineDirections.Outgoing.ToString();
                    return TimeLineDirections.Unknown.ToString();
                case TimeLineFields.Party:
                    // Each party becomes its ToString text, so a From party with identifier "+123"
                    // and name "Ann" gives "From: +123 Ann".
                    var list = new List<string>();
                    foreach (Model m in Parties)
                    {
                        list.Add(m.ToString());
                    }
                    return list;
            }
            return base.GetTimeLineFieldValue(field);
        }
        #endregion

        public override string __repr__()
        {
            // The Python representation is the same text as ToString.
            return ToString();
        }
    }
}
