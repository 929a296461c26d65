using System;

namespace Utils.OlsonDatabaseParser.Extensions
{
    public static class TimeZoneInfoExtensions
    {
        /// <summary>
        /// The local times at which daylight saving starts (in standard time, e.g. 2:00 when clocks
        /// go to 3:00) and ends (in daylight time, e.g. 3:00 when clocks go back to 2:00) in the
        /// year; null for a change the zone does not make that year. The changes are found from the
        /// zone's offsets rather than from its adjustment rules, which Mono does not hand back as
        /// they were given for custom zones.
        /// </summary>
        public static Tuple<DateTime?, DateTime?> GetDaylightSavingStartEndDateForYear(this TimeZoneInfo timeZone, int year)
        {
            DateTime? start = null;
            DateTime? end = null;
            var from = new DateTime(year, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddDays(-1);
            var to = new DateTime(year + 1, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddDays(1);
            var offset = timeZone.GetUtcOffset(from);

            for (var hour = from; hour < to && (start == null || end == null); hour = hour.AddHours(1))
            {
                var next = timeZone.GetUtcOffset(hour.AddHours(1));
                if (next == offset)
                {
                    continue;
                }

                // The first minute with the new offset.
                var low = hour;
                var high = hour.AddHours(1);
                while (high - low > TimeSpan.FromMinutes(1))
                {
                    var middle = low.AddTicks((high - low).Ticks / 2);
                    if (timeZone.GetUtcOffset(middle) == offset)
                        low = middle;
                    else
                        high = middle;
                }

                // Changes fall on whole minutes; high is at most a minute past the change.
                high = high.AddTicks(-(high.Ticks % TimeSpan.TicksPerMinute));
                var local = DateTime.SpecifyKind(high + offset, DateTimeKind.Unspecified);
                if (local.Year == year)
                {
                    if (next > offset && start == null)
                        start = local;
                    else if (next < offset && end == null)
                        end = local;
                }
                offset = next;
            }

            return new Tuple<DateTime?, DateTime?>(start, end);
        }
    }
}
