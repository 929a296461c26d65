/*
 * Shows the buffer as a date laid out as year, month, day, hour, minute, second, parsed from
 * offset 0. The getter returns null when the parser yields no date.
 */
using Zalvetor.LegacyPlugins.Values;
using Utils.Data;
using Utils.Types;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("YYMMDDHHMMSS format", Author = "Zalvetor", Version = "1.0", Date = "14/12/2009", DateFormat = "dd/MM/yyyy")]
    public class DateValuePlugin9 : ValueDisplayerPlugin
    {
        [ValueProperty(Name = "ValuePropertyNameYYMMDDHHMMSS", Path = "ValuePropertyPathDateTimeGeneric")]
        public string TimeValue
        {
            get
            {
                var timestamp = TimeStampFormats.GetTimeStampYYMMDDHHMMSS(Buffer, 0);
                if (timestamp == null)
                    return null;

                return timestamp.Value.ToString();
            }
        }
    }
}
