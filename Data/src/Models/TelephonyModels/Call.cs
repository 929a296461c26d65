using System;
using System.Collections.Generic;
using System.Text;
using Data.Fields;
using Utils.Types;
using Data.ModelAttributes;

namespace Data.Models.TelephonyModels
{
    /// <summary>
    /// A single call record for the timeline, grouped by Type and then Source.
    /// </summary>
    [CategorizeByProperties("Type,Source")]
    [Model(false)]
    public class Call : TimeLineModel
    {
        #region Model Fields and Properties

        /// <summary>
        /// The field storing whether the call as incoming, outgoing, missed, or rejected.
        /// </summary>
        public Field<CallType> Type { get; protected set; }

        /// <summary>
        /// The time of the call expressed in a timestamp.
        /// </summary>
        public Field<TimeStamp> TimeStamp { get; protected set; }

        /// <summary>
        /// The length or duration(HH:MM:SS) of the call in a timespan.
        /// </summary>
        public Field<TimeSpan?> Duration { get; protected set; }

        /// <summary>
        /// The country code of the call.
        /// </summary>
        public Field<string> CountryCode { get; protected set; }

        /// <summary>
        /// The code for the particular calling network.
        /// </summary>
        public Field<string> NetworkCode { get; protected set; }

        /// <summary>
        /// A location of where the call information was found (sql table name, xml file name).
        /// </summary>
        public Field<string> Source { get; protected set; }

        /// <summary>
        /// The list of parties for this particular call.
        /// </summary>
        public MultiModelField<Party> Parties { get; protected set; }

        /// <summary>
        /// A field holding whether the call was a video call.
        /// </summary>
        public Field<bool> VideoCall { get; protected set; }

        public Field<string> NetworkName { get; protected set; }

        #endregion

        #region Model entry methods

        /// <summary>
        /// Source, country code, network code, network name and the video flag are not in the key.
        /// The same call found in two sources with equal time, type, duration and parties collapses
        /// to one record.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Type", Type);
            yield return new KeyValuePair<string, IField>("Duration", Duration);
            yield return new KeyValuePair<string, IField>("Parties", Parties);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (KeyValuePair<string, IField> f in base.GetFields())
                yield return f;
            yield return new KeyValuePair<string, IField>("Type", Type);
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Duration", Duration);
            yield return new KeyValuePair<string, IField>("CountryCode", CountryCode);
            yield return new KeyValuePair<string, IField>("NetworkCode", NetworkCode);
            yield return new KeyValuePair<string, IField>("Source", Source);
            yield return new KeyValuePair<string, IField>("Parties", Parties);
            yield return new KeyValuePair<string, IField>("VideoCall", VideoCall);
            yield return new KeyValuePair<string, IField>("NetworkName", NetworkName);
        }

        /// <summary>
        /// Only the timestamp field name is overridden here. Every other timeline field comes from
        /// TimeLineModel.
        /// </summary>
        public override string GetTimeLineField(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp: return "TimeStamp";
                default: return base.GetTimeLineField(field);
            }
        }

        /// <summary>
        /// Each party is followed by a newline, so the result ends with one whenever Parties is not
        /// empty.
        /// </summary>
        private string PartiesToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (Model m in Parties)
                sb.AppendLine(m.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// TableDescription is always empty. GraphicDescription is therefore the party lines plus a
        /// trailing CRLF. For parties "A" and "B" it is "A\r\nB\r\n\r\n".
        /// </summary>
        public override object GetTimeLineFieldValue(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp: return TimeStamp.Value;
                case TimeLineFields.TableDescription: return String.Empty;
                case TimeLineFields.GraphicDescription:
                    return String.Format("{0}\r\n{1}", PartiesToString(), GetTimeLineFieldValue(TimeLineFields.TableDescription));
                case TimeLineFields.Direction:
                    // Missed calls count as incoming. Any CallType other than Incoming, Missed or
                    // Outgoing maps to Unknown.
                    if (Type.Value == CallType.Incoming || Type.Value == CallType.Missed)
                        return TimeLineDirections.Incoming.ToString();
                    else if (Type.Value == CallType.Outgoing)
                        return TimeLineDirections.Outgoing.ToString();
                    else
                        return TimeLineDirections.Unknown.ToString();
                // This case returns a list with one string per party, not a single joined string.
                case TimeLineFields.Party:
                    List<string> parties = new List<string>();
                    foreach (Model p in Parties)
                        parties.Add(p.ToString());
                    return parties;
            }
            return base.GetTimeLineFieldValue(field);
        }

        public override string __repr__()
        {
            return ToString();
        }

        #endregion

    }
}
