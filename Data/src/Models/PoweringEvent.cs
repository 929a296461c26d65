/*
 * Models a power on, off or reset event of a device as a timeline entry with a timestamp. Its
 * three fields serve both as the full field list and as the unique set. The timeline overrides map
 * the timestamp and description slots onto them and leave the other slots to TimeLineModel.
 */
using System.Collections.Generic;
using Data.Fields;
using Utils.Types;

namespace Data.Models
{
    [Model(false)]
    public class PoweringEvent : TimeLineModel
    {
        /// <summary>
        /// Device is the only member, so Element can hold no other named value.
        /// </summary>
        public enum PowerElementType
        {
            Device
        }

        public enum PowerEventType
        {
            On,
            Off,
            Reset
        }

        public Field<PowerElementType> Element { get; protected set; }
        public Field<TimeStamp> TimeStamp { get; protected set; }
        public Field<PowerEventType> Event { get; protected set; }

        /// <summary>
        /// Base fields come first, then these three; the keys TimeStamp and Event match the names
        /// GetTimeLineField returns.
        /// </summary>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var field in base.GetFields())
            {
                yield return field;
            }

            yield return new KeyValuePair<string, IField>("Element", Element);
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Event", Event);
        }

        /// <summary>
        /// Yields no base fields, only these three, in a different order from GetFields.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("TimeStamp", TimeStamp);
            yield return new KeyValuePair<string, IField>("Event", Event);
            yield return new KeyValuePair<string, IField>("Element", Element);
        }


        /// <summary>
        /// Other fields, such as Direction or Party, fall to the base, which gives an empty name
        /// for Attachments and position fields and throws for the rest.
        /// </summary>
        public override string GetTimeLineField(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return "TimeStamp";
                case TimeLineFields.TableDescription:
                    return "Event";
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
                    return Event.Value;
                // Direction is returned as the enum name string, not the enum value, while Party
                // yields null.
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
