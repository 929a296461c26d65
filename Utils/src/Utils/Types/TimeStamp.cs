using System;
using System.ComponentModel;
using System.Globalization;

namespace Utils.Types
{
    /// <summary>
    /// A point in time read from evidence. A stamp with a known UTC offset (FullDate) can be shown
    /// in the examiner's chosen time zone with ShiftToTimeZone, which makes it Local until
    /// DeleteShifting restores the value as read. A stamp read without an offset (NoOffset) keeps
    /// its wall-clock time and is never shifted. Comparison and equality go by the instant.
    /// </summary>
    [TypeConverter(typeof(TimeStampConverter))]
    public class TimeStamp : IComparable, IComparable<TimeStamp>, IEquatable<TimeStamp>
    {
        public enum ValueFormat
        {
            /// <summary>The value as read, with its own UTC offset.</summary>
            FullDate,
            /// <summary>The value shifted to the chosen time zone.</summary>
            Local,
            /// <summary>A wall-clock time whose offset is unknown; it is kept at offset zero.</summary>
            NoOffset,
        }

        private static readonly DateTimeOffset UnixEpoch = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);

        private readonly DateTimeOffset _original;
        private readonly ValueFormat _originalFormat;

        /// <param name="value">The value as read.</param>
        /// <param name="hasOffset">False when the offset of value is not really known.</param>
        public TimeStamp(DateTimeOffset value, bool hasOffset = true)
        {
            _original = hasOffset ? value : new DateTimeOffset(value.DateTime, TimeSpan.Zero);
            _originalFormat = hasOffset ? ValueFormat.FullDate : ValueFormat.NoOffset;
            DeleteShifting();
        }

        /// <param name="value">With hasOffset, its Kind tells the offset: Utc gives zero, Local
        /// and Unspecified the offset of this machine's zone at that time.</param>
        /// <param name="hasOffset">False when the time was read without a zone.</param>
        public TimeStamp(DateTime value, bool hasOffset = true)
            : this(hasOffset ? WithMachineOffset(value) : new DateTimeOffset(value.Ticks, TimeSpan.Zero), hasOffset)
        {
        }

        public DateTimeOffset Value { get; private set; }

        /// <summary>
        /// A local time so close to DateTime.MinValue or MaxValue that its UTC instant is out of
        /// range keeps offset zero.
        /// </summary>
        private static DateTimeOffset WithMachineOffset(DateTime value)
        {
            try
            {
                return new DateTimeOffset(value);
            }
            catch (ArgumentOutOfRangeException)
            {
                return new DateTimeOffset(value.Ticks, TimeSpan.Zero);
            }
        }

        public ValueFormat Format { get; private set; }

        /// <summary>
        /// The value as read, before any shifting, in round-trip form.
        /// </summary>
        public string OriginalValueString
        {
            get { return _original.ToString("o", CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static TimeStamp FromUnixTime(uint seconds)
        {
            return new TimeStamp(UnixEpoch.AddSeconds(seconds));
        }

        /// <summary>
        /// True when the parts make a real date and time of day (years 1 to 9999, leap days
        /// included).
        /// </summary>
        public static bool IsValid(int year, int month, int day, int hour, int minute, int second)
        {
            return year >= 1 && year <= 9999
                && month >= 1 && month <= 12
                && day >= 1 && day <= DateTime.DaysInMonth(year, month)
                && hour >= 0 && hour < 24
                && minute >= 0 && minute < 60
                && second >= 0 && second < 60;
        }

        /// <summary>
        /// Shows the instant in the given zone, with its daylight saving offset when
        /// enableDaylightSavings is set and its standard offset otherwise. Always starts from the
        /// value as read, so shifting twice does not add up. A NoOffset stamp, or one that would
        /// leave the DateTime range, stays as it is.
        /// </summary>
        public void ShiftToTimeZone(TimeZoneInfo timeZone, bool enableDaylightSavings)
        {
            if (timeZone == null || _originalFormat == ValueFormat.NoOffset)
                return;

            try
            {
                TimeSpan offset = enableDaylightSavings ? timeZone.GetUtcOffset(_original) : timeZone.BaseUtcOffset;
                Value = _original.ToOffset(offset);
                Format = ValueFormat.Local;
            }
            catch (ArgumentOutOfRangeException)
            {
            }
        }

        /// <summary>
        /// Back to the value and format as read.
        /// </summary>
        public void DeleteShifting()
        {
            Value = _original;
            Format = _originalFormat;
        }

        public int CompareTo(TimeStamp other)
        {
            if (ReferenceEquals(other, null))
                return 1;
            return Value.CompareTo(other.Value);
        }

        /// <summary>
        /// A TimeStamp, DateTimeOffset or DateTime compares by instant; null sorts first.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;
            if (obj is TimeStamp)
                return CompareTo((TimeStamp)obj);
            if (obj is DateTimeOffset)
                return Value.CompareTo((DateTimeOffset)obj);
            if (obj is DateTime)
                return Value.CompareTo(new DateTimeOffset((DateTime)obj));
            throw new ArgumentException("Object is not a TimeStamp.", "obj");
        }

        public bool Equals(TimeStamp other)
        {
            return !ReferenceEquals(other, null) && Value.Equals(other.Value);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TimeStamp);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// Date and time in the current culture, followed by the UTC offset unless it is unknown,
        /// e.g. "15/03/2014 09:30:05(UTC+5:30)" or "15/03/2014 09:30:05(UTC-3)".
        /// </summary>
        public override string ToString()
        {
            string text = Value.DateTime.ToString(CultureInfo.CurrentCulture);
            if (Format == ValueFormat.NoOffset)
                return text;

            TimeSpan offset = Value.Offset;
            string sign = offset < TimeSpan.Zero ? "-" : "+";
            string minutes = offset.Minutes != 0 ? ":" + Math.Abs(offset.Minutes).ToString("00") : string.Empty;
            return string.Format("{0}(UTC{1}{2}{3})", text, sign, Math.Abs(offset.Hours), minutes);
        }
    }
}
