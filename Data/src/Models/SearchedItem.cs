/*
 * Models a searched value with its source and timestamp as a timeline entry. All three fields
 * serve as both the listed and the unique field set. The timeline overrides point the timestamp
 * slot at TimeStamp and both description slots at the searched Value.
 */
using System.Collections.Generic;
using Data.Fields;
using Utils.Types;

namespace Data.Models
{
    [CategorizeByProperties("Source")]
    [Model(false)]
    public class SearchedItem : TimeLineModel
    {
        public Field<TimeStamp> TimeStamp { get; protected set; }
        public Field<string> Value { get; protected set; }
        public Field<string> Source { get; protected set; }

        /// <summary>
        /// Base fields come first; the keys TimeStamp and Value match the names GetTimeLineField
        /// returns.
        /// </summary>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var field in base.GetFields())
            {
                yield return field;
            }
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Value", Value);
            yield return new KeyValuePair<string, IField>("Source", Source);
        }

        /// <summary>
        /// Same three fields as GetFields, in the same order, but without the base fields.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Value", Value);
            yield return new KeyValuePair<string, IField>("Source", Source);
        }

        public override string GetTimeLineField(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return "TimeStamp";
                case TimeLineFields.TableDescription:
                    return "Value";
            }
            return base.GetTimeLineField(field);
        }

        /// <summary>
        /// For Direction this returns the string "Unknown" rather than the enum value, and Party
        /// yields null. Attachments and position fields come from the base as an empty list or
        /// string.
        /// </summary>
        public override object GetTimeLineFieldValue(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return TimeStamp.Value;
                case TimeLineFields.TableDescription:
                case TimeLineFields.GraphicDescription:
                    return Value.Value;
                case TimeLineFields.Direction:
                    return TimeLineDirections.Unknown.ToString();
                case TimeLineFields.Party:
                    return null;
            }
            return base.GetTimeLineFieldValue(field);
        }

        public override string __repr__()
        {
            return ToString();
        }
    }
}
