/*
 * Shows a manufacturer-specific date from offset 0, trying little-endian byte order first and
 * big-endian second.
 */
using System;
using Zalvetor.LegacyPlugins.Values;
using Utils.Data;
using Utils.Types;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("Samsung Date", Author = "Zalvetor", Version = "1.0", Date = "01/10/2009", DateFormat = "dd/MM/yyyy")]
    public class DateValuePlugin8 : ValueDisplayerPlugin
    {
        [ValueProperty(Name = "ValuePropertyNameSamsung", Path = "ValuePropertyPathDateTimeManufacterSpecific")]
        public string TimeValue
        {
            get
            {
                if (Buffer == null)
                    return null;

                // Little-endian wins whenever it parses, so bytes valid in both orders are shown
                // as little-endian; big-endian is only a fallback.
                DateTime? timestamp = TimeStampFormats.GetTimeStampSamsung(Buffer, 0, Endianity.LittleEndian);
                if (timestamp != null)
                {
                    return timestamp.Value.ToString();
                }
                timestamp = TimeStampFormats.GetTimeStampSamsung(Buffer, 0, Endianity.BigEndian);
                if (timestamp != null)
                {
                    return timestamp.ToString();
                }
                // Null when neither byte order yields a date.
                return null;
            }
        }
    }
}
