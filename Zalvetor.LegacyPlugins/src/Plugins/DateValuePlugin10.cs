/*
 * Shows the bytes at the start of the selection as a manufacturer-specific date. The getter passes
 * the buffer to a timestamp parser at offset 0 and returns the parsed date as text, or null when
 * there is no buffer or the bytes do not parse.
 */
using System;
using Zalvetor.LegacyPlugins.Values;
using Utils.Types;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("Samsung Agere Date", Author = "Zalvetor", Version = "1.0", Date = "01/10/2009", DateFormat = "dd/MM/yyyy")]
    public class DateValuePlugin10 : ValueDisplayerPlugin
    {
        [ValueProperty(Name = "ValuePropertyNameSamsungAgere", Path = "ValuePropertyPathDateTimeManufacterSpecific")]
        public string TimeValue
        {
            get
            {
                if (Buffer == null)
                    return null;

                DateTime? timestamp = TimeStampFormats.GetTimeStampSamsungAgere(Buffer, 0);
                if (timestamp == null)
                    return null;

                return timestamp.ToString();
            }
        }
    }
}
