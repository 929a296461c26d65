/*
 * Converts raw timestamp values read from binary data into nullable DateTime values, returning
 * null instead of throwing when a value is out of range or is not a real date. Each epoch-based
 * reader checks its number against a precomputed maximum offset before adding it to the epoch. Its
 * buffer overload checks the byte count, reads the integer through Bits in the given byte order
 * and forwards it. Packed-bit, byte-per-field and BCD readers split the value into calendar
 * fields, reject impossible fields early and catch the constructor's exception for the rest.
 */
using System;
using System.Globalization;
using Utils.Data;

namespace Utils.Types
{
    public static class TimeStampFormats
    {
        /// <summary>
        /// Selects the divisor that turns a count into whole seconds in GetTimeStampEpoch1Jan1601
        /// and GetTimeStampUnix: 1000, 1000000 or 1000000000, while Seconds leaves the factor at 1.
        /// </summary>
        public enum TimeUnit
        {
            Seconds,
            Microseconds,
            Milliseconds,
            Nanoseconds,
        };

        /// <summary>
        /// Subtracted from the millisecond count in the microsecond reader below before that count
        /// is added to the year-1 epoch.
        /// </summary>
        private const ulong SYMBIAN_TIME_CORRECTION = 32659200000UL;
        /// <summary>
        /// All epochs are UTC and the Add calls keep that kind, so the epoch-based readers return
        /// UTC values, while the calendar-field readers build Unspecified or Local values.
        /// </summary>
        private static readonly DateTime Epoch1Jan1900 = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime Epoch1Jan1904 = new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime Epoch1Jan1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime Epoch1Jan1980 = new DateTime(1980, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime Epoch6Jan1980 = new DateTime(1980, 1, 6, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime Epoch1Jan2001 = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime Epoch1Jan0001 = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime Epoch1Jan1601 = new DateTime(1601, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Map a byte to its two-digit BCD value: the BE table reads the high nibble as tens and
        /// the LE table the low nibble, so 0x25 becomes 25 or 52; -1 marks a byte with a nibble
        /// above 9.
        /// </summary>
        private static readonly int[] _bcdBytesBE = new int[256];
        private static readonly int[] _bcdBytesLE = new int[256];

        /// <summary>
        /// Each MAX_ value is the largest offset, in its reader's unit, that still lands on or
        /// before DateTime.MaxValue; for the 1970 epoch that is just under 253402300800 seconds.
        /// Comparing against it returns null where AddSeconds or AddMilliseconds would throw.
        /// </summary>
        private static readonly double MAX_Epoch1Jan1900_TIMESTAMP =
            (DateTime.MaxValue - Epoch1Jan1900).TotalSeconds;

        private static readonly double MAX_Epoch1Jan1904_TIMESTAMP =
            (DateTime.MaxValue - Epoch1Jan1904).TotalSeconds;

        private static readonly double MAX_Epoch1Jan1970_TIMESTAMP =
            (DateTime.MaxValue - Epoch1Jan1970).TotalSeconds;

        private static readonly double MAX_Epoch1Jan1980_TIMESTAMP =
            (DateTime.MaxValue - Epoch1Jan1980).TotalSeconds;

        private static readonly double MAX_Epoch6Jan1980_TIMESTAMP =
            (DateTime.MaxValue - Epoch6Jan1980).TotalSeconds;

        private static readonly double MAX_Epoch1Jan2001_TIMESTAMP =
            (DateTime.MaxValue - Epoch1Jan2001).TotalSeconds;

        /// <summary>
        /// The long overload of GetTimeStampEpoch1Jan2001 accepts offsets down to the negative of
        /// this value, which reaches back to DateTime.MinValue.
        /// </summary>
        private static readonly double MIN_Epoch1Jan2001_TIMESTAMP =
            (Epoch1Jan2001 - DateTime.MinValue).TotalSeconds;

        private static readonly double MIN_SYMBIAN_TINESTAMP =
            (DateTime.MinValue - Epoch1Jan0001).TotalMilliseconds;

        /// <summary>
        /// Milliseconds from 1 Jan 0001 to DateTime.MaxValue, the upper limit checked after the
        /// correction in the microsecond reader.
        /// </summary>
        private static readonly double MAX_SYMBIAN_TIMESTAMP =
            (DateTime.MaxValue - Epoch1Jan0001).TotalMilliseconds;

        private static readonly double MAX_BLACKBERRY_TIMESTAMP =
            (DateTime.MaxValue - Epoch1Jan1970).TotalMilliseconds;

        /// <summary>
        /// Kept in seconds; GetTimeStampEpoch1Jan1601 multiplies it by the unit factor before
        /// comparing.
        /// </summary>
        private static readonly double MAX_Epoch1Jan1601_TIMESTAMP_SEC =
            (DateTime.MaxValue - Epoch1Jan1601).TotalSeconds;

        private static readonly double MAX_UNIX_MILLISECONDS_TIMESTAMP =
            (DateTime.MaxValue - Epoch1Jan1970).TotalMilliseconds;

        private static readonly double MAX_UNIX_SECONDS_TIMESTAMP =
            (DateTime.MaxValue - Epoch1Jan1970).TotalSeconds;

        /// <summary>
        /// Adds whole seconds to 1 Jan 1900 UTC; 86400 gives 1900-01-02 00:00:00.
        /// </summary>
        public static DateTime? GetTimeStampEpoch1Jan1900(uint secondsFromEpoch)
        {
            if (secondsFromEpoch > MAX_Epoch1Jan1900_TIMESTAMP)
                return null;

            return Epoch1Jan1900.AddSeconds(secondsFromEpoch);
        }

        /// <summary>
        /// Needs four bytes from offset, otherwise null; the count is read as unsigned with
        /// little-endian as the default order, while the 1904 and 2001 buffer readers default to
        /// big-endian.
        /// </summary>
        public static DateTime? GetTimeStampEpoch1Jan1900(byte[] buffer, int offset = 0, Endianity endianity = Endianity.LittleEndian)
        {
            if (offset + 4 > buffer.Length)
                return null;

            var seconds = Bits.ReadUInt32(buffer, offset, endianity);
            return GetTimeStampEpoch1Jan1900(seconds);
        }

        public static DateTime? GetTimeStampEpoch1Jan1904(uint secondsFromEpoch)
        {
            if (secondsFromEpoch > MAX_Epoch1Jan1904_TIMESTAMP)
                return null;

            return Epoch1Jan1904.AddSeconds(secondsFromEpoch);
        }

        public static DateTime? GetTimeStampEpoch1Jan1904(byte[] buffer, int offset = 0, Endianity endianity = Endianity.BigEndian)
        {
            if (offset + 4 > buffer.Length)
                return null;

            var seconds = Bits.Read32(buffer, offset, endianity);
            return GetTimeStampEpoch1Jan1904(seconds);
        }

        /// <summary>
        /// Example: 1000000000 seconds gives 2001-09-09 01:46:40 UTC.
        /// </summary>
        public static DateTime? GetTimeStampEpoch1Jan1970(uint secondsFromEpoch)
        {
            if (secondsFromEpoch > MAX_Epoch1Jan1970_TIMESTAMP)
                return null;

            return Epoch1Jan1970.AddSeconds(secondsFromEpoch);
        }

        public static DateTime? GetTimeStampEpoch1Jan1970(byte[] buffer, int offset = 0, Endianity endianity = Endianity.LittleEndian)
        {
            if (offset + 4 > buffer.Length)
                return null;

            var seconds = Bits.Read32(buffer, offset, endianity);
            return GetTimeStampEpoch1Jan1970(seconds);
        }

        public static DateTime? GetTimeStampEpoch1Jan1980(uint secondsFromEpoch)
        {
            if (secondsFromEpoch > MAX_Epoch1Jan1980_TIMESTAMP)
                return null;

            return Epoch1Jan1980.AddSeconds(secondsFromEpoch);
        }

        public static DateTime? GetTimeStampEpoch1Jan1980(byte[] buffer, int offset = 0, Endianity endianity = Endianity.LittleEndian)
        {
            if (offset + 4 > buffer.Length)
                return null;

            var seconds = Bits.Read32(buffer, offset, endianity);
            return GetTimeStampEpoch1Jan1980(seconds);
        }

        public static DateTime? GetTimeStampEpoch6Jan1980(uint secondsFromEpoch)
        {
            if (secondsFromEpoch > MAX_Epoch6Jan1980_TIMESTAMP)
                return null;

            return Epoch6Jan1980.AddSeconds(secondsFromEpoch);
        }

        public static DateTime? GetTimeStampEpoch6Jan1980(byte[] buffer, int offset = 0, Endianity endianity = Endianity.LittleEndian)
        {
            if (offset + 4 > buffer.Length)
                return null;

            var seconds = Bits.Read32(buffer, offset, endianity);
            return GetTimeStampEpoch6Jan1980(seconds);
        }

        public static DateTime? GetTimeStampEpoch1Jan2001(uint secondsFromEpoch)
        {
            if (secondsFromEpoch > MAX_Epoch1Jan2001_TIMESTAMP)
                return null;

            return Epoch1Jan2001.AddSeconds(secondsFromEpoch);
        }

        /// <summary>
        /// Unlike the uint overload, negative offsets are accepted, so -86400 gives 2000-12-31
        /// 00:00:00 UTC; both limits keep AddSeconds inside the DateTime range.
        /// </summary>
        public static DateTime? GetTimeStampEpoch1Jan2001(long secondsFromEpoch)
        {
            if (secondsFromEpoch > MAX_Epoch1Jan2001_TIMESTAMP || 
                secondsFromEpoch < -MIN_Epoch1Jan2001_TIMESTAMP)
                return null;

            return Epoch1Jan2001.AddSeconds(secondsFromEpoch);
        }

        public static DateTime? GetTimeStampEpoch1Jan2001(byte[] buffer, int offset = 0, Endianity endianity = Endianity.BigEndian)
        {
            if (offset + 4 > buffer.Length)
                return null;

            var seconds = Bits.Read32(buffer, offset, endianity);
            return GetTimeStampEpoch1Jan2001(seconds);
        }

        public static DateTime? GetTimeStampEpoch1Jan2001Double(byte[] buffer, int offset = 0)
        {
            if (offset + 8 > buffer.Length)
                return null;

            byte[] numberArray = new byte[8];
            Array.Copy(buffer, offset, numberArray, 0, numberArray.Length);
            Array.Reverse(numberArray);
            double secs = BitConverter.ToDouble(numberArray, 0);

            return GetTimeStampEpoch1Jan2001Double(secs);
        }

        /// <summary>
        /// Truncation is toward zero, so -1.5 becomes -1 second and 2.9 becomes 2.
        /// </summary>
        public static DateTime? GetTimeStampEpoch1Jan2001Double(double secs)
        {
            // The cast to long drops the fractional seconds.
            return GetTimeStampEpoch1Jan2001((long)secs);
        }

        /// <summary>
        /// Divides the microsecond count by 1000, subtracts the correction constant and adds the
        /// rest as milliseconds, so secondsFromEpoch holds milliseconds. A count below the
        /// correction wraps around in the default unchecked context to a value above the maximum,
        /// giving null.
        /// </summary>
        public static DateTime? GetTimeStampSymbian(ulong usecondsFromEpoch)
        {
            var mseconds = usecondsFromEpoch/1000uL; //microseconds in symbian
            var secondsFromEpoch = mseconds - SYMBIAN_TIME_CORRECTION;

            if (secondsFromEpoch < MIN_SYMBIAN_TINESTAMP || secondsFromEpoch > MAX_SYMBIAN_TIMESTAMP)
                return null;

            return Epoch1Jan0001.AddMilliseconds(secondsFromEpoch);
        }

        /// <summary>
        /// Reads eight bytes as a 64-bit microsecond count; fewer than eight bytes from offset
        /// gives null.
        /// </summary>
        public static DateTime? GetTimeStampSymbian(byte[] buffer, int offset = 0, Endianity endianity = Endianity.LittleEndian)
        {
            if (offset + 8 > buffer.Length)
                return null;

            var useconds = Bits.Read64(buffer, offset, endianity);
            return GetTimeStampSymbian(useconds);
        }

        /// <summary>
        /// Milliseconds since 1 Jan 1970 UTC; 1000 gives 1970-01-01 00:00:01.
        /// </summary>
        public static DateTime? GetTimeStampBlackberry(ulong msecondsFromEpoch)
        {
            if (msecondsFromEpoch > MAX_BLACKBERRY_TIMESTAMP)
                return null;

            return Epoch1Jan1970.AddMilliseconds(msecondsFromEpoch);
        }

        public static DateTime? GetTimeStampBlackberry(byte[] buffer, int offset = 0, Endianity endianity = Endianity.LittleEndian)
        {
            if (offset + 8 > buffer.Length)
                return null;

            ulong mseconds = Bits.Read64(buffer, offset, endianity);
            return GetTimeStampBlackberry(mseconds);
        }

        /// <summary>
        /// Unpacks six fields: bits 31-26 are added to 2000 for the year, 25-22 are the month,
        /// 21-17 the day, 16-12 the hour, 11-6 the minute and 5-0 the second. Example: 685688749
        /// splits into 10, 3, 15, 12, 30, 45 and gives 2010-03-15 12:30:45. The catch turns any
        /// field combination the DateTime constructor rejects into null.
        /// </summary>
        public static DateTime? GetTimeStampSamsungAgere(uint value)
        {
            var year = 2000 + (int)(value >> 26);
            var month = (int)((value >> 22) & 0x0F);
            var day = (int)((value >> 17) & 0x1F);
            var hours = (int)((value >> 12) & 0x1F);
            var minutes = (int)((value >> 6) & 0x3F);
            var seconds = (int)(value & 0x3F);

            if (!TimeStamp.IsValid(year, month, day, hours, minutes, seconds))
            {
                return null;
            }

            try
            {
                return new DateTime(year, month, day, hours, minutes, seconds);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Parses the stamp as a decimal uint from a NUL-terminated ASCII string. Text that does
        /// not parse, a zero value or an IndexOutOfRangeException raised while reading all give
        /// null.
        /// </summary>
        public static DateTime? GetTimeStampSamsungAgere(byte[] buffer, int offset = 0)
        {
            try
            {
                // Samsung Agere saves a 32 bit stamp as an ASCII string.
                var stampStr = TextOperations.ReadNullTerminatedString(buffer, offset, TextEncoding.ASCII, 11);
                uint value;
                if (UInt32.TryParse(stampStr, out value) && value > 0)
                {
                    return GetTimeStampSamsungAgere(value);
                }
            }
            catch (IndexOutOfRangeException)
            { }

            return null;
        }

        /// <summary>
        /// Bits 31-20 hold the full year, 19-16 the month, 15-11 the day, 10-6 the hour and 5-0 the
        /// minute, and seconds are always zero. Example: 2113315373 gives 2015-06-20 08:45:00.
        /// </summary>
        public static DateTime? GetTimeStampSamsung(uint timestamp)
        {
            var year = (int)(timestamp >> 20);
            var month = (int)((timestamp >> 16) & 0x0F);
            var day = (int)((timestamp >> 11) & 0x1F);
            var hours = (int)((timestamp >> 6) & 0x1F);
            var minutes = (int)(timestamp & 0x3F);

            if (!TimeStamp.IsValid(year, month, day, hours, minutes, 0))
            {
                return null;
            }

            try
            {
                return new DateTime(year, month, day, hours, minutes, 0);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Requires four bytes from offset; the caller must pass the byte order, because this
        /// overload has no default.
        /// </summary>
        public static DateTime? GetTimeStampSamsung(byte[] buffer, int offset, Endianity endianity)
        {
            if (buffer.Length < offset + 4)
                return null;

            var value = Bits.Read32(buffer, offset, endianity);
            return GetTimeStampSamsung(value);
        }

        /// <summary>
        /// Expects at least seven bytes: a little-endian 16-bit year, then month, day, hour, minute
        /// and second at one byte each; a shorter array throws IndexOutOfRangeException. A zero
        /// month or day passes the range test, but the constructor rejects it, giving null.
        /// Example: DF 07 0C 19 gives year 2015, December 25.
        /// </summary>
        public static DateTime? GetTimeStampSamsungSMS(byte[] buff)
        {
            int year = buff[0] + (buff[1] << 8);
            int month = buff[2];
            int days = buff[3];
            int hours = buff[4];
            int minutes = buff[5];
            int seconds = buff[6];

            if (year > 9999 || month > 12 || days > 31 || hours > 23 || minutes > 59 || seconds > 59)
            {
                return null;
            }

            try
            {
                return new DateTime(year, month, days, hours, minutes, seconds, DateTimeKind.Local);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// The two numbers are read as the decimal digits yyyyMMdd and HHmmss, and padding restores
        /// leading zeros, so date 20150704 with time 93000 becomes 20150704093000, which is
        /// 2015-07-04 09:30:00. More digits than the pattern or an impossible field makes
        /// TryParseExact fail, giving null.
        /// </summary>
        public static DateTime? GetTimeStampMotorola(uint date, uint time)
        {
            string dateStr = date.ToString().PadLeft(8, '0');
            string timeStr = time.ToString().PadLeft(6, '0');
            string fullDate = dateStr + timeStr;

            DateTime timeStamp;
            if (!DateTime.TryParseExact(
                fullDate, 
                new string[] { "yyyyMMddHHmmss" }, 
                CultureInfo.InvariantCulture, 
                DateTimeStyles.None, 
                out timeStamp))
            {
                return null;
            }

            return timeStamp;
        }

        /// <summary>
        /// Reads the 32-bit date word and then the 32-bit time word from eight bytes at offset.
        /// </summary>
        public static DateTime? GetTimeStampMotorola(byte[] buffer, int offset, Endianity endianity = Endianity.BigEndian)
        {
            // Verify the offset is inside the array limits.
            if (buffer.Length < offset + 8)
                return null;

            var date = Bits.Read32(buffer, offset, endianity);
            var time = Bits.Read32(buffer, offset + 4, endianity);

            return GetTimeStampMotorola(date, time);
        }

        /// <summary>
        /// The first four bytes count 1/300-second ticks and are divided into whole seconds, which
        /// drops the remainder; the next four bytes are days after 1 Jan 1900 and may be negative.
        /// Both are read in host byte order and need eight bytes from offset. Example: 1080000
        /// ticks and 1 day give 1900-01-02 01:00:00 UTC. Only range errors from the Add calls are
        /// caught.
        /// </summary>
        public static DateTime? GetTimeStampMicrosoftEdb(byte[] buffer, int offset)
        {
            /* Guide https://msdn.microsoft.com/en-us/library/dd979419.aspx */

            var secs = BitConverter.ToInt32(buffer, offset)/300;

            int dateInt = BitConverter.ToInt32(buffer, offset + 4);
            var date = Epoch1Jan1900;
            try
            {
                date = date.AddDays(dateInt);
                date = date.AddSeconds(secs);
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
            return date;
        }

        public static DateTime? GetTimeStampLgPacked(uint value)
        {
            /* old 7650 packed format: bit    
            *          |  31  30  29  28  |  27  26  25  24  |  23  22  21  20  |  19  18  17  16  |15  14  13  12|11  10   9   8|   7   6   5   4   |     3 2 1 0     | 
            *   bits   |                             year                      |           month                 |         day              |       hour         |           min          | 
            */

            var year = (int)(value & 0xFFF00000) >> 20;
            var mon = (int)(value & 0x000F0000) >> 16;
            var day = (int)(value & 0x0000F800) >> 11;
            var hour = (int)(value & 0x000007C0) >> 6;
            var min = (int)(value & 0x0000003F);
            // An hour, minute or month out of range falls through to the final null. A zero month
            // or day, a day past the month's end, or a year that is zero or turned negative by
            // casting to int before the shift when bit 31 is set, makes the constructor throw; the
            // exception is caught below.
            try
            {
                if (hour < 24 && min < 60 && mon <= 12)
                {
                    return new DateTime(year, mon, day, hour, min, 0, DateTimeKind.Local);
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// The upper limit is scaled by the unit factor and compared as a double, and the integer
        /// division then drops any sub-second remainder; 86400000 in Milliseconds gives 1601-01-02
        /// 00:00:00 UTC.
        /// </summary>
        public static DateTime? GetTimeStampEpoch1Jan1601(ulong input, TimeUnit measure)
        {
            uint stampMeasureFactor = 1;

            switch (measure)
            {
                case TimeUnit.Milliseconds:
                    stampMeasureFactor = 1000;
                    break;
                case TimeUnit.Microseconds:
                    stampMeasureFactor = 1000000;
                    break;
                case TimeUnit.Nanoseconds:
                    stampMeasureFactor = 1000000000;
                    break;
            }

            if (input > MAX_Epoch1Jan1601_TIMESTAMP_SEC*stampMeasureFactor)
                return null;

            return Epoch1Jan1601.AddSeconds(input/stampMeasureFactor);
        }

        /// <summary>
        /// Negative inputs reach dates before 1970. Division truncates toward zero, so -1500 in
        /// Milliseconds becomes -1 second, which is 1969-12-31 23:59:59 UTC. A value below
        /// DateTime.MinValue makes AddSeconds throw, and the catch turns that into null.
        /// </summary>
        public static DateTime? GetTimeStampUnix(long input, TimeUnit measure)
        {
            uint stampMeasureFactor = 1;

            switch (measure)
            {
                case TimeUnit.Milliseconds:
                    stampMeasureFactor = 1000;
                    break;
                case TimeUnit.Microseconds:
                    stampMeasureFactor = 1000000;
                    break;
                case TimeUnit.Nanoseconds:
                    stampMeasureFactor = 1000000000;
                    break;
            }

            if (input > MAX_UNIX_SECONDS_TIMESTAMP * stampMeasureFactor)
                return null;

            try
            {
                return Epoch1Jan1970.AddSeconds(input / (long)stampMeasureFactor);
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
        }

        /// <summary>
        /// Needs seven bytes from offset: a 16-bit year in the given byte order, so 07 E0
        /// big-endian is 2016, then month, day, hour, minute and second at one byte each. A minute
        /// or second of 60 passes the checks, but the constructor rejects it and the result is
        /// null; the same happens for a day past the month's end or for year zero.
        /// </summary>
        public static DateTime? GetTimeStampYYYYMMDDHHMMSS(byte[] buffer, int offset, Endianity yearEndianity)
        {
            int year = 0, month, day, hour, min, sec;

            if (yearEndianity == Endianity.BigEndian)
                year = (((int)buffer[offset]) * 256 + ((int)buffer[offset + 1]));
            else
                year = ((int)buffer[offset] + ((int)buffer[offset + 1]) * 256);

            month = (int)buffer[offset + 2];
            if (month <= 0 || month > 12) return null;

            day = (int)buffer[offset + 3];
            if (day <= 0 || day > 31) return null;

            hour = (int)buffer[offset + 4];
            if (hour < 0 || hour >= 24) return null;

            min = (int)buffer[offset + 5];
            if (min < 0 || min > 60) return null;

            sec = (int)buffer[offset + 6];
            if (sec < 0 || sec > 60) return null;

            try
            {
                return new DateTime(year, month, day, hour, min, sec);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// The first byte is added to 2000 for the year, and a byte of 99 or above is rejected by
        /// the 2099 limit; the next five bytes are month, day, hour, minute and second. Example: 0F
        /// 03 14 0A 1E 00 gives 2015-03-20 10:30:00.
        /// </summary>
        public static DateTime? GetTimeStampYYMMDDHHMMSS(byte[] buffer, int offset)
        {
            /*
             * Interpreted as YYMMDDHHMMSS
             */

            if (buffer == null || buffer.Length < offset + 6)
            {
                return null;
            }

            int year = (int)buffer[offset] + 2000;
            if (year >= 2099) return null;
            if (year < 0) return null;
            int month = (int)buffer[offset + 1];
            if (month <= 0 || month > 12) return null;
            int day = (int)buffer[offset + 2];
            if (day <= 0 || day > 31) return null;
            int hour = (int)buffer[offset + 3];
            if (hour < 0 || hour >= 24) return null;
            int min = (int)buffer[offset + 4];
            if (min < 0 || min > 60) return null;
            int sec = (int)buffer[offset + 5];
            if (sec < 0 || sec > 60) return null;
            try
            {
                return new DateTime(year, month, day, hour, min, sec);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        public static DateTime? GetTimeStampUnixMilliseconds(ulong millisecondsFromEpoch)
        {
            if (millisecondsFromEpoch > MAX_UNIX_MILLISECONDS_TIMESTAMP)
                return null;

            return Epoch1Jan1970.AddMilliseconds(millisecondsFromEpoch);
        }

        /// <summary>
        /// Combines six bytes into a 48-bit millisecond count. Big-endian reads the high 32 bits
        /// first and little-endian reads the low 16 bits first; upper is then shifted left 16 and
        /// joined with lower. Example: upper 1 and lower 0 give 65536 ms, which is 1970-01-01
        /// 00:01:05.536 UTC.
        /// </summary>
        public static DateTime? GetTimeStampUnixMilliseconds(byte[] buffer, int offset = 0, Endianity endianity = Endianity.BigEndian)
        {
            if (offset + 6 > buffer.Length)
                return null;

            ulong upper, lower;
            if (endianity == Endianity.BigEndian)
            {
                upper = Bits.Read32(buffer, offset, endianity);
                lower = Bits.Read16(buffer, offset + 4, endianity);
            }
            else
            {
                lower = Bits.Read16(buffer, offset, endianity);
                upper = Bits.Read32(buffer, offset + 2, endianity);
            }

            var mseconds = (upper << 16) | lower;
            return GetTimeStampUnixMilliseconds(mseconds);
        }

        /// <summary>
        /// Covers every byte value from 0 to 255, so indexing either table with any buffer byte
        /// stays in range.
        /// </summary>
        private static void InitBcdBytes()
        {
            for (int i = 0; i < 256; i++)
            {
                int upper = i >> 4;
                int lower = i & 0x0F;
                if (upper > 9 || lower > 9)
                {
                    _bcdBytesBE[i] = -1;
                    _bcdBytesLE[i] = -1;
                }
                else
                {
                    _bcdBytesBE[i] = upper * 10 + lower;
                    _bcdBytesLE[i] = upper + lower * 10;
                }
            }
        }

        /// <summary>
        /// Fills the BCD tables once, before any static member is used, so GetTimeStampPDU always
        /// finds them ready.
        /// </summary>
        static TimeStampFormats()
        {
            InitBcdBytes();
        }

        /// <summary>
        ///  Unpack PDU timestamp from a buffer
        /// </summary>
        /// <param name="buffer">Raw data buffer</param>
        /// <param name="offset">Offset in buffer, where the timestamp begins</param>
        /// <param name="bcdEndianity">TimeStamp's BCDs' endianness</param>
        /// <returns>The time stamp, or null if it is invalid</returns>
        public static DateTime? GetTimeStampPDU(byte[] buffer, int offset, Endianity bcdEndianity = Endianity.LittleEndian)
        {
            if (buffer.Length < offset + 6)
            {
                return null;
            }

            // Each of the six bytes is decoded through the table, and the -1 for a non-decimal
            // nibble fails every range check below. Example: with the LE table, 0x51 is 15, giving
            // year 2015.
            int[] bcdBytes = bcdEndianity == Endianity.LittleEndian ? _bcdBytesLE : _bcdBytesBE;

            int year = bcdBytes[buffer[offset]];
            if (year < 0)
                return null;

            int month = bcdBytes[buffer[offset + 1]];
            if (month <= 0 || month > 12)
                return null;

            int days = bcdBytes[buffer[offset + 2]];
            if (days <= 0 || days > 31)
                return null;

            int hours = bcdBytes[buffer[offset + 3]];
            if (hours < 0 || hours >= 24)
                return null;

            int mins = bcdBytes[buffer[offset + 4]];
            if (mins < 0 || mins > 60)
                return null;

            int secs = bcdBytes[buffer[offset + 5]];
            if (secs < 0 || secs > 60)
                return null;

            // A minute or second of 60, or a day past the month's end, passes the checks, but the
            // constructor rejects it, giving null.
            try 
            { 
                return new DateTime(year + 2000, month, days, hours, mins, secs); 
            }
            catch (ArgumentException) 
            { 
                return null; 
            }
        }
    }
}
