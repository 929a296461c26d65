/*
 * Describes one time zone by id, description and UTC offset, and holds daylight-saving entries
 * keyed by an int.
 */
using System;
using System.Collections.Generic;

namespace Data
{
    public class TimeZoneSettings
    {
        public string ZoneId { get; private set; }
        public string ZoneDescription { get; private set; }
        public TimeSpan ZoneUtc { get; private set; }
        public Dictionary<int, DayLightSaving> DaylightChangesDates { get; private set; }

        public TimeZoneSettings(string zoneId, TimeSpan zoneUtc, string zoneDescription = "")
        {
            // The dictionary starts empty and only the constructor assigns it, so callers fill it
            // in place afterwards.
            DaylightChangesDates = new Dictionary<int, DayLightSaving>();
            ZoneId = zoneId;
            ZoneDescription = zoneDescription;
            ZoneUtc = zoneUtc;
        }
    }
}
