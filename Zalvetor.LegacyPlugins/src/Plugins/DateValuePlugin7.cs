/*
 * Configures the inherited 32-bit date displayer through two overrides: the
 * GetTimeStampEpoch6Jan1980 parser and little-endian byte order.
 */
using System;
using Zalvetor.LegacyPlugins.Values;
using Utils.Data;
using Utils.Types;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("Epoch Jan 6, 1980", Author = "Zalvetor", Version = "1.0", Date = "01/07/2009", DateFormat = "dd/MM/yyyy")]
    public class DateValuePlugin7 : DateValue32Bit
    {
        protected override Func<uint, DateTime?> TimestampParser
        {
            get { return TimeStampFormats.GetTimeStampEpoch6Jan1980; }
        }

        protected override Endianity TimeStampEndianity
        {
            get { return Endianity.LittleEndian; }
        }

        /// <summary>
        /// This override only attaches its own ValueProperty name and path; the text comes
        /// unchanged from the base class.
        /// </summary>
        [ValueProperty(Name = "ValuePropertyNameEpochJan61980", Path = "ValuePropertyPathDateTimeEpoch")]
        public override string TimeValue
        {
            get
            {
                return base.TimeValue;
            }
        }
    }
}
