using System.Collections.Generic;
using Data.Fields;
using Data.Memory;
using Utils.Extensions;
using Utils.Types;
using System;

namespace Data.Models.TelephonyModels
{
    /// <summary>
    /// Represents a voicemail as per <see cref="Model"/>.
    /// </summary>
    [Model(false)]
    public class Voicemail : TimeLineModel
    {
        /// <summary>
        /// Caller who left the voicemail.
        /// </summary>
        public SingleModelField<Party> From { get; protected set; }

        /// <summary>
        /// Name of the caller who left the voicemail.
        /// </summary>
        public Field<string> Name { get; protected set; }

        /// <summary>
        /// Timestamp the voicemail was left.
        /// </summary>
        public Field<TimeStamp> Timestamp { get; protected set; }

        /// <summary>
        /// Duration of the voicemail.
        /// </summary>
        public Field<TimeSpan?> Duration { get; protected set; }

        /// <summary>
        /// Recording field, when such as linked file.
        /// </summary>
        public NodeField Recording { get; protected set; }

        /// <summary>
        /// Message of the voicemail, if there is no associated audio.
        /// </summary>
        public DataField Message { get; protected set; }

        /// <summary>
        /// Supplies a list of this model's uniquely identifiable fields to the base model.
        /// This record matching is used to collapse multiple instances of the same record from different node sources.
        /// </summary>
        /// <returns>The field/title collection of fields</returns>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            // Name, Recording and Message are not in the match key, so records differing only in
            // those are treated as the same voicemail.
            yield return new KeyValuePair<string, IField>("Timestamp", this.Timestamp);
            yield return new KeyValuePair<string, IField>("From", this.From);
            // Duration is nullable, and a missing duration takes part in matching as it stands.
            yield return new KeyValuePair<string, IField>("Duration", this.Duration);
        }

        /// <summary>
        /// Gets all of the non-hidden fields from this model. This is used in reporting and selective column views.
        /// </summary>
        /// <returns>All publicly visible fields to the end user.</returns>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (var f in base.GetFields())
            {
                yield return f;
            }

            // Base fields come first, then these in this display order.
            yield return new KeyValuePair<string, IField>("From", this.From);
            yield return new KeyValuePair<string, IField>("Name", this.Name);
            yield return new KeyValuePair<string, IField>("Timestamp", this.Timestamp);
            yield return new KeyValuePair<string, IField>("Duration", this.Duration);
            yield return new KeyValuePair<string, IField>("Recording", this.Recording);
            yield return new KeyValuePair<string, IField>("Message", this.Message);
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
                    return "Timestamp";
                case TimeLineFields.TableDescription:
                    // The table description names the From party field, not the caller's Name
                    // string.
                    return "From";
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
                    return this.Timestamp.Value;
                case TimeLineFields.TableDescription:
                case TimeLineFields.GraphicDescription:
                    // This returns the Party object itself, unlike the string fields the other
                    // models return here.
                    return this.From.Value;
                case TimeLineFields.Direction:
                    // A voicemail is always reported as incoming, whatever its content.
                    return TimeLineDirections.Incoming.ToString();
                case TimeLineFields.Party:
                    // Party is a one-item list holding the caller's string form, or null when From
                    // has no content. It is never an empty list.
                    return (this.From.HasContent) ? new List<string> { this.From.Value.ToString() } : null;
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
