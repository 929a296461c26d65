/*
 * Describes a calendar appointment as a timeline model. It holds typed fields for subject,
 * location, times, attendees and repeat settings, and lists them by name so shared model code can
 * walk them. GetFields yields the base class's fields and then every field of this class.
 * GetUniqueFields yields a narrower set of six fields. The two timeline methods map the generic
 * timeline slots onto StartDate and Subject, and hand any other slot to the base class.
 */
using System.Collections.Generic;
using Data.Fields;
using Utils.Types;
using Data.ModelAttributes;

namespace Data.Models
{
    /// <summary>
    /// The string names the Category property declared below, so it has to be kept in step with
    /// that property's name.
    /// </summary>
    [CategorizeByProperties("Category")]
    [Model(false)]
    public class CalendarEntry : TimeLineModel
    {
        #region Model Fields and Properties

        public Field<string> Category { get; protected set; }
        public Field<string> Subject { get; protected set; }
        public Field<string> Location{ get; protected set; }
        public Field<string> Details { get; protected set; }

        /// <summary>
        /// The converter is named by an assembly-qualified string, so the compiler will not flag it
        /// if that member is renamed or moved.
        /// </summary>
        [ReportConverter("Data.DataConverters.V31To35FieldConverters.ConvertStringToParty,Data")]
        public MultiModelField<Party> Attendees { get; protected set; }

        /// <summary>
        /// The start time of the event, in the case of single events.
        /// </summary>
        public Field<TimeStamp> StartDate { get; protected set; }

        /// <summary>
        /// The end time of the event, in the case of single events.
        /// </summary>
        public Field<TimeStamp> EndDate { get; protected set; }

        /// <summary>
        /// If this is set, then it is the time when the appointment should
        /// start notifying the user, before the start time for instance. Not
        /// all phones support this.
        /// </summary>
        public Field<TimeStamp> Reminder { get; protected set; }

        public Field<Models.Calendar.EventPriority> Priority { get; protected set; }
        public Field<Models.Calendar.EventStatus> Status { get; protected set; }
        public Field<Models.Calendar.EventClass> Class { get; protected set; }
        public Field<Models.Calendar.RepeatRule> RepeatRule { get; protected set; }
        public Field<TimeStamp> RepeatUntil { get; protected set; }
        public Field<Models.Calendar.RepeatDay> RepeatDay { get; protected set; }
        public Field<uint> RepeatInterval { get; protected set; }
        public Field<string> Source { get; protected set; }

        #endregion

        #region Model entry methods

        /// <summary>
        /// Only six fields are in this set, StartDate first. Attendees, Reminder, Priority, Status,
        /// Class, Source and all repeat settings are left out.
        /// </summary>
        protected override IEnumerable<KeyValuePair<string, IField>> GetUniqueFields()
        {
            yield return new KeyValuePair<string, IField>("StartDate", StartDate);
            yield return new KeyValuePair<string, IField>("EndDate", EndDate);
            yield return new KeyValuePair<string, IField>("Subject", Subject);
            yield return new KeyValuePair<string, IField>("Location", Location);
            yield return new KeyValuePair<string, IField>("Category", Category);
            yield return new KeyValuePair<string, IField>("Details", Details);
        }

        /// <summary>
        /// Keys are identical to the property names. The names GetTimeLineField returns
        /// ("StartDate", "Subject") must stay equal to keys yielded here.
        /// </summary>
        public override IEnumerable<KeyValuePair<string, IField>> GetFields()
        {
            foreach (KeyValuePair<string, IField> f in base.GetFields())
                yield return f;
            yield return new KeyValuePair<string, IField>("Category", Category);
            yield return new KeyValuePair<string, IField>("Subject", Subject);
            yield return new KeyValuePair<string, IField>("Location", Location);
            yield return new KeyValuePair<string, IField>("Details", Details);
            yield return new KeyValuePair<string, IField>("Attendees", Attendees);
            yield return new KeyValuePair<string, IField>("StartDate", StartDate);
            yield return new KeyValuePair<string, IField>("EndDate", EndDate);
            yield return new KeyValuePair<string, IField>("Reminder", Reminder);
            yield return new KeyValuePair<string, IField>("Priority", Priority);
            yield return new KeyValuePair<string, IField>("Status", Status);
            yield return new KeyValuePair<string, IField>("Class", Class);
            yield return new KeyValuePair<string, IField>("RepeatRule", RepeatRule);
            yield return new KeyValuePair<string, IField>("RepeatUntil", RepeatUntil);
            yield return new KeyValuePair<string, IField>("RepeatDay", RepeatDay);
            yield return new KeyValuePair<string, IField>("RepeatInterval", RepeatInterval);
            yield return new KeyValuePair<string, IField>("Source", Source);
        }

        /// <summary>
        /// Returns the name of the field that fills a timeline slot, not its value.
        /// GetTimeLineFieldValue must return the value of that same field for each slot.
        /// </summary>
        public override string GetTimeLineField(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp: return "StartDate";
                case TimeLineFields.TableDescription: return "Subject";
                default: return base.GetTimeLineField(field);
            }
        }

        public override object GetTimeLineFieldValue(TimeLineFields field)
        {
            switch (field)
            {
                case TimeLineFields.TimeStamp: return StartDate.Value;
                case TimeLineFields.TableDescription:
                // Both description slots show the subject, so the table and graphic views carry
                // the same text.
                case TimeLineFields.GraphicDescription: return Subject.Value;
                // Calendar entries have no direction, so this is always the string form of
                // Unknown.
                case TimeLineFields.Direction: return TimeLineDirections.Unknown.ToString();
                // Yields one string per attendee, from its ToString. With no attendees the list is
                // empty rather than null.
                case TimeLineFields.Party:
                    List<string> parties = new List<string>();
                    foreach (Model m in Attendees)
                        parties.Add(m.ToString());
                    return parties;
            }
            // Slots not handled above, including GraphicDescription's siblings from the base
            // class, fall back to the base implementation.
            return base.GetTimeLineFieldValue(field);
        }

        public override string __repr__()
        {
            return ToString();
        }

        #endregion
    }
}
