using System;
using Utils.Data;
using Utils.Types;
using Xunit;

namespace Utils.Tests
{
    public class TimeStampFormatsTests
    {
        private static readonly DateTime Expected = new DateTime(2014, 3, 15, 9, 30, 5);

        private static byte[] Hex(string hex)
        {
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }

        [Fact]
        public void Decoders_GiveTheSameInstantFromEachFormat()
        {
            // 2014-03-15 09:30:05 as stored by each kind of device.
            Assert.Equal(Expected, TimeStampFormats.GetTimeStampEpoch1Jan1970(Hex("9d1d2453")));
            Assert.Equal(Expected, TimeStampFormats.GetTimeStampUnix(1394875805123, TimeStampFormats.TimeUnit.Milliseconds));
            Assert.Equal(Expected, TimeStampFormats.GetTimeStampEpoch1Jan1980(Hex("9d775540")));
            Assert.Equal(Expected, TimeStampFormats.GetTimeStampEpoch1Jan2001(Hex("18d4551d")));
            Assert.Equal(Expected, TimeStampFormats.GetTimeStampSymbian(Hex("40610ce454d2e100")));
            Assert.Equal(Expected, TimeStampFormats.GetTimeStampMotorola(Hex("0133511b00016b4d"), 0));
            Assert.Equal(Expected, TimeStampFormats.GetTimeStampPDU(Hex("413051900350"), 0));
            Assert.Equal(Expected, TimeStampFormats.GetTimeStampPDU(Hex("140315093005"), 0, Endianity.BigEndian));
            Assert.Equal(new DateTime(2010, 3, 15, 8, 30, 45), TimeStampFormats.GetTimeStampSamsungAgere(685672365u));
            Assert.Equal(new DateTime(2010, 3, 15, 8, 30, 45),
                TimeStampFormats.GetTimeStampSamsungAgere(new byte[] { 0xFF, (byte)'6', (byte)'8', (byte)'5', (byte)'6', (byte)'7', (byte)'2', (byte)'3', (byte)'6', (byte)'5', 0 }, 1));
        }

        [Fact]
        public void Pdu_RejectsNonDecimalNibblesImpossibleDatesAndShortBuffers()
        {
            Assert.Null(TimeStampFormats.GetTimeStampPDU(Hex("41F051900350"), 0));  // a nibble above 9
            Assert.Null(TimeStampFormats.GetTimeStampPDU(Hex("413151900350"), 0));  // month 13
            Assert.Null(TimeStampFormats.GetTimeStampPDU(Hex("412003900350"), 0));  // 30 February
            Assert.Null(TimeStampFormats.GetTimeStampPDU(Hex("4130519003"), 0));    // five bytes
        }

        [Fact]
        public void PackedAndTextFormats_RejectWhatIsNoDate()
        {
            Assert.Null(TimeStampFormats.GetTimeStampSamsungAgere((10u << 26) | (2u << 22) | (30u << 17)));  // 30 February
            Assert.Null(TimeStampFormats.GetTimeStampSamsungAgere((10u << 26) | (13u << 22) | (1u << 17)));  // month 13
            Assert.Null(TimeStampFormats.GetTimeStampSamsung((2012u << 20) | (5u << 16) | (20u << 11) | (24u << 6)));  // hour 24
            // No terminator before the buffer ends, zero, and text that is no number.
            Assert.Null(TimeStampFormats.GetTimeStampSamsungAgere(new[] { (byte)'6', (byte)'8' }, 0));
            Assert.Null(TimeStampFormats.GetTimeStampSamsungAgere(new[] { (byte)'0', (byte)0 }, 0));
            Assert.Null(TimeStampFormats.GetTimeStampSamsungAgere(new[] { (byte)'x', (byte)0 }, 0));
            Assert.Null(TimeStampFormats.GetTimeStampMotorola(Hex("0133511b0003e83c"), 0));  // time 256060, hour 25
        }

        [Fact]
        public void EpochCounts_OutOfRangeOrShortGiveNull()
        {
            Assert.Null(TimeStampFormats.GetTimeStampUnix(long.MaxValue, TimeStampFormats.TimeUnit.Seconds));
            Assert.Null(TimeStampFormats.GetTimeStampBlackberry(ulong.MaxValue));
            Assert.Null(TimeStampFormats.GetTimeStampEpoch1Jan1970(Hex("9d1d24")));
            Assert.Null(TimeStampFormats.GetTimeStampSymbian(Hex("40610ce454d2e1")));
        }

        [Fact]
        public void ADoubleBefore2001GivesItsDate_AndAnSmsStampWithMonthZeroGivesNull()
        {
            Assert.Equal(new DateTime(2000, 12, 31), TimeStampFormats.GetTimeStampEpoch1Jan2001Double(-86400.0));
            Assert.Null(TimeStampFormats.GetTimeStampSamsungSMS(Hex("de07000f091e05")));
        }
    }
}
