using System;
using Utils.Data;

namespace Zalvetor.LegacyPlugins.Values
{
    /// <summary>
    /// Shows the first four bytes as a 32-bit count read in TimeStampEndianity and turned into a
    /// date by TimestampParser.
    /// </summary>
    public abstract class DateValue32Bit : ValueDisplayerPlugin
    {
        protected abstract Func<uint, DateTime?> TimestampParser { get; }
        protected abstract Endianity TimeStampEndianity { get; }

        public virtual string TimeValue
        {
            get
            {
                if (Buffer == null || Buffer.Length < 4)
                    return null;

                DateTime? timeStamp = TimestampParser(Bits.Read32(Buffer, 0, TimeStampEndianity));
                if (timeStamp == null)
                    return null;

                return timeStamp.Value.ToString();
            }
        }
    }
}
