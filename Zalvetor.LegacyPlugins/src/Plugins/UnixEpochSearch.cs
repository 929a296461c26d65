/*
 * Configures the inherited 32-bit date search through two overrides: the GetTimeStampEpoch1Jan1970
 * parser and little-endian byte order. All other search behaviour is inherited.
 */
using System;
using Zalvetor.LegacyPlugins.Search.String;
using Utils.Data;
using Utils.Types;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("BlackBerry", Author = "Zalvetor", Version = "1.0", Date = "01/03/2011", DateFormat = "dd/MM/yyyy")]
    [SearchProvider("Unix time", "Dates", Description = "SearchProviderDescriptionLittleEndianSeconds")]
    public class UnixEpochSearch : DateSearch32Bit
    {
        protected override Func<uint, DateTime?> TimestampParser
        {
            get { return TimeStampFormats.GetTimeStampEpoch1Jan1970; }
        }

        protected override Endianity TimeStampEndianity
        {
            get { return Endianity.LittleEndian; }
        }
    }
}
