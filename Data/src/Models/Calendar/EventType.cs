/*
 * Holds the display names of calendar event types, each read once from the resource strings when
 * the static class is first initialized.
 */
using Common.Resources;
using Data.Fields;
using Utils.Types;

namespace Data.Models.Calendar
{
    public static class EventType
    {
        /// <summary>
        /// Each value is fixed at initialization, so it reflects the resources that were loaded at
        /// that moment.
        /// </summary>
        public static readonly string Meeting = ResourceService.GetString("EventTypeMeeting");
        public readonly static string Birthday = ResourceService.GetString("EventTypeBirthday");
        public readonly static string Anniversary = ResourceService.GetString("EventTypeAnniversary");
        public readonly static string PhoneCall = ResourceService.GetString("EventTypePhoneCall");
        public readonly static string Task = ResourceService.GetString("EventTypeTask");
        public readonly static string Reminder = ResourceService.GetString("EventTypeReminder");
        public readonly static string Memo = ResourceService.GetString("EventTypeMemo");
        public readonly static string Note = ResourceService.GetString("EventTypeNote");
    }
}
