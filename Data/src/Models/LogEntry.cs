using System.Collections.Generic;
using Utils.Types;
using Data.Fields;

namespace Data.Models
{
    /// <summary>
    /// Log line grouped by its Source value. The attribute text must name an existing property of
    /// this class.
    /// </summary>
    [ModelAttribute(false)]
    [CategorizeByPropertiesAttribute("Source")]
    public class LogEntry : TimeLineModel
    {

        public Field<string> Identifier { get; protected set; }

        public Field<TimeStamp> TimeStamp { get; protected set; }

        public Field<string> Application { get; protected set; }

        public Field<LogSeverity> Severity { get; protected set; }

        public Field<string> Body { get; protected set; }

        public Field<string> Source { get; protected set; }

        /// <summary>
        /// Get the fields unique to this model used for identifying the model
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            // Severity and Source are left out of identity, so entries that differ only in those
            // share an identity.
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Application", Application);
            yield return new KeyValuePair<string, IField>("Identifier", Identifier);
            yield return new KeyValuePair<string, IField>("Body", Body);
        }

        /// <summary>
        /// Get the fields of this model
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
            {
                yield return f;
            }
            yield return new KeyValuePair<string, IField>("Identifier", Identifier);
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Application", Application);
            yield return new KeyValuePair<string, IField>("Severity", Severity);
            yield return new KeyValuePair<string, IField>("Body", Body);
            yield return new KeyValuePair<string, IField>("Source", Source);
        }


        /// <summary>
        /// Return the time line property of this model( for choosing specific property for the time lin - description for example )
        /// </summary>
        /// <param name="field"></param>
        /// <returns>The property for the time line</returns>
        public override string GetTimeLineField(TimeLineFields field)
        {
            // Direction returns the text "Unknown" rather than a field name, unlike the TimeStamp
            // and TableDescription cases.
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return "TimeStamp";
                case TimeLineFields.TableDescription:
                    return "Body";
                case TimeLineFields.Direction:
                    return TimeLineDirections.Unknown.ToString();
                default:
                    return base.GetTimeLineField(field);
            }
        }

        public override object GetTimeLineFieldValue(TimeLineFields field)
        {
            // TableDescription and GraphicDescription both show the body. No party is recorded, so
            // Party is always null.
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return this.TimeStamp.Value;
                case TimeLineFields.TableDescription:
                case TimeLineFields.GraphicDescription:
                    return this.Body.Value;
                case TimeLineFields.Direction:
                    return TimeLineDirections.Unknown.ToString();
                case TimeLineFields.Party:
                    return null;
                default:
                    return base.GetTimeLineFieldValue(field);
            }
        }

        /// <summary>
        /// A string representation of the log entry for debugging purposes
        /// </summary>
        /// <returns>A string representation of the log entry</returns>
        public override string __repr__()
        {
            return this.ToString();
        }

    }
}
