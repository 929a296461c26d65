using System.Collections.Generic;
using System.Linq;
using Data.Core;
using Data.Fields;
using Utils;
using Utils.Types;

namespace Data.Models
{
    /// <summary>
    /// Represents a wireless network as per <see cref="Model"/>.
    /// </summary>
    [Model(false)]
    public class WirelessNetwork : TimeLineModel
    {
        /// <summary>
        /// Wireless network's Basic Set Service Identifier.
        /// This is equal to the MAC address of the WAP if Infrastructure mode is employed, and equals
        /// to a randomly generated number is Ad-Hoc mode is used.
        /// </summary>
        public Field<string> BSSId { get; protected set; }

        /// <summary>
        /// Wireless network's Service Set Identifier
        /// This is usually the name of the wireless network
        /// </summary>
        public Field<string> SSId { get; protected set; }

        /// <summary>
        /// Mode chosen for securing the network
        /// </summary>
        public Field<string> SecurityMode { get; protected set; }

        /// <summary>
        /// Timestamp represetning the last time that the device connected to this network
        /// </summary>
        public Field<TimeStamp> LastConnection { get; protected set; }

        /// <summary>
        /// Supplies a list of this model's uniquely identifiable fields to the base model.
        /// This record matching is used to collapse multiple instances of the same record from different node sources.
        /// </summary>
        /// <returns>The field/title collection of fields</returns>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            // SecurityMode is left out of matching. Entries with equal time, BSSId and SSId are
            // one network even when their security mode differs.
            yield return new KeyValuePair<string, IField>("LastConnection", this.LastConnection);
            yield return new KeyValuePair<string, IField>("BSSId", this.BSSId);
            yield return new KeyValuePair<string, IField>("SSId", this.SSId);
        }

        /// <summary>
        /// Gets all of the non-hidden fields from this model. This is used in reporting and selective column views.
        /// </summary>
        /// <returns>All publicly visible fields to the end user.</returns>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            // Base fields come first, then the network fields in display order.
            foreach (var f in base.GetFields())
            {
                yield return f;
            }

            yield return new KeyValuePair<string, IField>("BSSId", this.BSSId);
            yield return new KeyValuePair<string, IField>("SSId", this.SSId);
            yield return new KeyValuePair<string, IField>("SecurityMode", this.SecurityMode);
            yield return new KeyValuePair<string, IField>("LastConnection", this.LastConnection);
        }

        /// <summary>
        /// Gets the name of the field of the current object representing the specified time line field.
        /// </summary>
        /// <param name="field">The time line field.</param>
        /// <returns>
        /// The name of the field of the current object representing time line field <paramref name="field"/> . 
        /// </returns>
        /// <remarks>
        /// Also specifies the time line field for which the current object guarantees a non-null value.
        /// </remarks>
        public override string GetTimeLineField(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    // A network is placed on the timeline by the last time the device connected to
                    // it.
                    return "LastConnection";
                case TimeLineFields.TableDescription:
                    // The table description uses SSId, the readable network name, rather than
                    // BSSId.
                    return "SSId";
                default:
                    return base.GetTimeLineField(field);
            }
        }

        /// <summary>
        /// Gets the value of the time line field.
        /// </summary>
        /// <param name="field">The time line field.</param>
        /// <returns>The value.</returns>
        public override object GetTimeLineFieldValue(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp:
                    return this.LastConnection.Value;
                case TimeLineFields.TableDescription:
                case TimeLineFields.GraphicDescription:
                    // Table and graphic views both show SSId.
                    return this.SSId.Value;
                case TimeLineFields.Direction:
                    // Direction is the name string of Unknown, because a network record has no
                    // direction.
                    return TimeLineDirections.Unknown.ToString();
                case TimeLineFields.Party:
                    // A network has no party, so Party is null rather than an empty list.
                    return null;
                default:
                    return base.GetTimeLineFieldValue(field);
            }
        }


        public override string __repr__()
        {
            return ToString();
        }

    }
}
