/*
 * Shows an SMS PDU timestamp from the start of the buffer. The getter returns null unless at least
 * six bytes are present and the little-endian PDU parser yields a date.
 */
using System;
using Zalvetor.LegacyPlugins.Values;
using Utils.Data;
using Utils.Types;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("SMS PDU date", Author = "Zalvetor", Version = "1.0", Date = "16/03/2009", DateFormat = "dd/MM/yyyy")]
    public class DateValuePlugin14 : ValueDisplayerPlugin
    {
        [ValueProperty(Name = "ValuePropertyNamePDUSMSTime", Path = "ValuePropertyPathDateTimeGeneric")]
        public string TimeValue
        {
            get
            {
                if (Buffer == null || Buffer.Length < 6)
                    return null;

                // The PDU date search uses the same parser and byte order, so a hit from that
                // search displays the same date here.
                DateTime? timeStamp = TimeStampFormats.GetTimeStampPDU(Buffer, 0, Endianity.LittleEndian);
                if (timeStamp == null)
                    return null;

                return timeStamp.Value.ToString();

            }
        }
    }
}
