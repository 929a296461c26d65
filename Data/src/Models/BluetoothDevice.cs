/*
 * Represents a Bluetooth device as a timeline model holding its name, address, extra info and last
 * connection time. The timeline overrides map generic timeline slots onto these fields: the last
 * connection time serves as the timestamp and the name as the description. Any slot not handled
 * here goes to the base TimeLineModel.
 */
using System.Collections.Generic;
using Data.Fields;
using Utils.Types;

namespace Data.Models
{
    [Model(false)]
    public class BluetoothDevice : TimeLineModel
    {
        /// <summary>
        /// The connected device's name.
        /// </summary>
        public Field<string> Name { get; protected set; }

        /// <summary>
        /// The connected device's address.
        /// </summary>
        public Field<string> MACAddress { get; protected set; }

        public Field<string> Info { get; protected set; }

        public Field<TimeStamp> LastConnected { get; protected set; }

        /// <summary>
        /// LastConnected, MACAddress and Name are the unique fields, so two records of one device
        /// that differ only in LastConnected do not share all their unique values.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("LastConnected", LastConnected);
            yield return new KeyValuePair<string, IField>("MACAddress", MACAddress);
            yield return new KeyValuePair<string, IField>("Name", Name);
        }

        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var keyValue in base.GetFields())
            {
                yield return keyValue;
            }
            yield return new KeyValuePair<string, IField>("Name", Name);
            yield return new KeyValuePair<string, IField>("MACAddress", MACAddress);
            yield return new KeyValuePair<string, IField>("Info", Info);
            yield return new KeyValuePair<string, IField>("LastConnected", LastConnected);
        }

        /// <summary>
        /// Returns field names rather than values. GraphicDescription, Direction and Party are not
        /// mapped here and fall through to the base, unlike in GetTimeLineFieldValue.
        /// </summary>
        public override string GetTimeLineField(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return "LastConnected";
                case TimeLineFields.TableDescription:
                    return "Name";
            }
            return base.GetTimeLineField(field);
        }

        /// <summary>
        /// Direction is always the string form of TimeLineDirections.Unknown, and Party is null.
        /// For example, a request for GraphicDescription returns Name.Value, the same as
        /// TableDescription.
        /// </summary>
        public override object GetTimeLineFieldValue(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return LastConnected.Value;
                case TimeLineFields.GraphicDescription:
                case TimeLineFields.TableDescription:
                    return Name.Value;
                case TimeLineFields.Direction:
                    return TimeLineDirections.Unknown.ToString();
                case TimeLineFields.Party:
                    return null;
            }
            return base.GetTimeLineFieldValue(field);
        }
    }
}
