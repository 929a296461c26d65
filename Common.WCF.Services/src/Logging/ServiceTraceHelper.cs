/*
 * Formatting helpers for trace output that turn optional sizes, durations, dates and errors into
 * text. Each uses the Unavailable marker when its value is missing.
 */
using System;

namespace Common.WCF.Services.Logging
{
    internal static class ServiceTraceHelper
    {
        public const string Unavailable = "<NA>";

        public static string SizeToString(double? size, bool isStreamed)
        {
            if (!size.HasValue)
            {
                if (isStreamed)
                {
                    return string.Format("{0} [Stream]", Unavailable);
                }

                return Unavailable;
            }

            // Size is taken in bytes and printed in kilobytes without rounding: 2048 gives "2KB"
            // and 1536 gives "1.5KB".
            return string.Format("{0}KB", size.Value/1024);
        }

        public static string DurationToString(TimeSpan? duration)
        {
            if (!duration.HasValue)
            {
                return Unavailable;
            }

            return string.Format("{0}sec", duration.Value.TotalSeconds);
        }

        public static string DateToString(DateTime? date)
        {
            if (!date.HasValue)
            {
                return Unavailable;
            }

            // Prints day before month, with a 24-hour clock and milliseconds; the / is replaced by
            // the current culture's date separator.
            return date.Value.ToString("dd/MM/yyyy HH:mm:ss.fff");
        }

        public static string ErrorToString(Exception error)
        {
            if (error != null)
            {
                return string.Format("{0}: {1}", error.GetType(), error.Message);
            }

            return Unavailable;
        }

        public static TimeSpan? GetDuration(DateTime? from, DateTime? to)
        {
            if (!from.HasValue || !to.HasValue)
            {
                return null;
            }

            // The result is negative when to precedes from. A 90-second gap prints as "90sec"
            // through DurationToString.
            return to.Value - from.Value;
        }
    }
}
