/*
 * Shows a manufacturer-specific date read from offset 0 of the buffer. The getter returns null for
 * a missing buffer or unparsable bytes, and otherwise the date's default string form.
 */
using System;
using Zalvetor.LegacyPlugins.Values;
using Utils.Data;
using Utils.Types;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("Motorola Date", Author = "Zalvetor", Version = "1.0", Date = "03/01/2011", DateFormat = "dd/MM/yyyy")]
    public class DateValuePlugin11 : ValueDisplayerPlugin
    {
        [ValueProperty(Name = "ValuePropertyNameMotorolaiDen", Path = "ValuePropertyPathDateTimeManufacterSpecific")]
        public string TimeValue
        {
            get
            {
                if (Buffer == null)
                    return null;

                // Only big-endian is tried here, so bytes stored in the other order are not
                // reinterpreted.
                DateTime? timeStamp = TimeStampFormats.GetTimeStampMotorola(Buffer, 0, Endianity.BigEndian);
                if (timeStamp == null)
                    return null;

                return timeStamp.Value.ToString();
            }
        }
    }
}
