/*
 * Stores one daylight-saving period for a time zone and year as separate persisted parts: month,
 * day and hour for the start and for the end. The constructor and UpdateConfig split nullable
 * dates into these parts, using 0 for a missing date. Minutes, seconds and the dates' own year are
 * dropped.
 */
namespace Services.Configuration
{
    using System;

    public class TimeZoneDaylightConfiglet : Configlet
    {
        [PropertySettings]
        public string ZoneId { get;  private set; }

        [PropertySettings]
        public int Year { get; private set; }

        [PropertySettings]
        public int StartMonth { get; private set; }

        [PropertySettings]
        public int EndMonth { get; private set; }

        [PropertySettings]
        public int StartDay { get; private set; }

        [PropertySettings]
        public int EndDay { get; private set; }

        [PropertySettings]
        public int StartHour { get; private set; }

        [PropertySettings]
        public int EndHour { get; private set; }

        /// <summary>
        /// returns true when neither a start month nor an end month is set
        /// </summary>
        public bool IsEmpty
        {
            // A DateTime month is always between 1 and 12, so 0 can only come from a missing date.
            // Example: start null and end 31 Oct 03:00 give StartMonth 0 and EndMonth 10, so this
            // is false.
            get { return ((StartMonth == 0) && (EndMonth == 0)); }
        }


        public TimeZoneDaylightConfiglet()
        {
        }

        /// <summary>
        /// Example: a startDate of 27 Mar 02:30 stores month 3, day 27, hour 2; the 30 minutes are
        /// lost.
        /// </summary>
        public TimeZoneDaylightConfiglet(DateTime? startDate, DateTime? endDate, string zoneId, int year)
        {
            this.ZoneId = zoneId;
            this.Year = year;
            this.StartMonth = !startDate.HasValue ? 0 : startDate.Value.Month;
            this.StartDay = !startDate.HasValue ? 0 : startDate.Value.Day;
            this.StartHour = !startDate.HasValue ? 0 : startDate.Value.Hour;
            this.EndMonth = !endDate.HasValue ? 0 : endDate.Value.Month;
            this.EndDay = !endDate.HasValue ? 0 : endDate.Value.Day;
            this.EndHour = !endDate.HasValue ? 0 : endDate.Value.Hour;
        }

        /// <summary>
        /// ZoneId and Year are left unchanged; only the six start and end parts are overwritten.
        /// </summary>
        public void UpdateConfig(DateTime? startDate, DateTime? endDate)
        {
            this.StartMonth = !startDate.HasValue ? 0 : startDate.Value.Month;
            this.StartDay = !startDate.HasValue ? 0 : startDate.Value.Day;
            this.StartHour = !startDate.HasValue ? 0 : startDate.Value.Hour;
            this.EndMonth = !endDate.HasValue ? 0 : endDate.Value.Month;
            this.EndDay = !endDate.HasValue ? 0 : endDate.Value.Day;
            this.EndHour = !endDate.HasValue ? 0 : endDate.Value.Hour;
        }
    }
}
