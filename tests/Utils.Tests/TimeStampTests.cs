using System;
using System.Globalization;
using System.Threading;
using Utils.Types;
using Xunit;

namespace Utils.Tests
{
    public class TimeStampTests
    {
        private static readonly TimeZoneInfo PlusTwoWithSummerTime = TimeZoneInfo.CreateCustomTimeZone(
            "Test", TimeSpan.FromHours(2), "Test", "Test", "Test summer",
            new[]
            {
                TimeZoneInfo.AdjustmentRule.CreateAdjustmentRule(new DateTime(2000, 1, 1), new DateTime(2030, 12, 31), TimeSpan.FromHours(1),
                    TimeZoneInfo.TransitionTime.CreateFixedDateRule(new DateTime(1, 1, 1, 2, 0, 0), 3, 1),
                    TimeZoneInfo.TransitionTime.CreateFixedDateRule(new DateTime(1, 1, 1, 3, 0, 0), 10, 1))
            });

        public TimeStampTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void ShiftToTimeZone_ShowsTheSameInstantInTheZoneAndDeleteShiftingRestoresIt()
        {
            var stamp = new TimeStamp(new DateTimeOffset(2014, 3, 15, 9, 30, 5, TimeSpan.Zero));

            stamp.ShiftToTimeZone(PlusTwoWithSummerTime, true);
            Assert.Equal(new DateTime(2014, 3, 15, 12, 30, 5), stamp.Value.DateTime);
            Assert.Equal(TimeStamp.ValueFormat.Local, stamp.Format);
            Assert.Equal("03/15/2014 12:30:05(UTC+3)", stamp.ToString());

            // Shifting again starts from the value as read, so nothing adds up.
            stamp.ShiftToTimeZone(PlusTwoWithSummerTime, false);
            Assert.Equal(new DateTime(2014, 3, 15, 11, 30, 5), stamp.Value.DateTime);
            Assert.Equal(new DateTimeOffset(2014, 3, 15, 9, 30, 5, TimeSpan.Zero), stamp.Value);

            stamp.DeleteShifting();
            Assert.Equal(TimeSpan.Zero, stamp.Value.Offset);
            Assert.Equal(TimeStamp.ValueFormat.FullDate, stamp.Format);
            Assert.Equal("2014-03-15T09:30:05.0000000+00:00", stamp.OriginalValueString);
        }

        [Fact]
        public void StampWithoutOffset_KeepsItsWallClockTimeAndIsNotShifted()
        {
            var stamp = new TimeStamp(new DateTime(2014, 3, 15, 9, 30, 5), false);

            stamp.ShiftToTimeZone(PlusTwoWithSummerTime, true);

            Assert.Equal(TimeStamp.ValueFormat.NoOffset, stamp.Format);
            Assert.Equal(new DateTime(2014, 3, 15, 9, 30, 5), stamp.Value.DateTime);
            Assert.Equal("03/15/2014 09:30:05", stamp.ToString());
            Assert.True(TimeStamp.FromUnixTime(1394875805u).CompareTo(stamp) == 0);
            Assert.True(stamp.CompareTo(null) > 0);
        }
    }
}
