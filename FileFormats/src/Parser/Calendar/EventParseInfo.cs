/*
 * Calendar event records built on CalendarBase. EventDataInfo adds location, alarm vibration,
 * completion date, status, priority, type and sub-type, and EventParseInfo adds recurrence
 * interval, position, end and type, plus an alarm time. Location starts as an empty string rather
 * than null.
 */
namespace Parser.Calendar
{
    using System;

    public class EventDataInfo : CalendarBase
    {
        public int Vibrator { get; set; }
        public DateTime? TaskCompletedDate { get; set; }
        public String Location { get; set; }

        public EventSubType SubType
        {
            get { return _SubType; }
            set { _SubType = value; }
        }

        public EventType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public Status Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public Priority Priority
        {
            get { return _Priority; }
            set { _Priority = value; }
        }
        /// <summary>
        /// Only the sub-type has an explicit starting value; the other three enum fields below
        /// begin at their enum's zero value.
        /// </summary>
        private EventSubType _SubType = EventSubType.None;
        private EventType _Type;
        private Status _Status;
        private Priority _Priority;

        public EventDataInfo()
        {
            Location = String.Empty;
        }
    }

    public class EventParseInfo : EventDataInfo
    {
        private RepeatType _RepeatType;
        /// <summary>
        /// Set separately from RepeatType and the repeat fields below; nothing in these classes
        /// keeps them in step.
        /// </summary>
        public bool IsRecurring { get; set; }
        public int? RepeatEvery { get; set; }
        public int? RepeatPosition { get; set; }
        public DateTime? AlarmTime { get; set; }
        public DateTime? RepeatUntil { get; set; }
        public RepeatType RepeatType
        {
            get { return _RepeatType; }
            set { _RepeatType = value; }
        }
    }
}
