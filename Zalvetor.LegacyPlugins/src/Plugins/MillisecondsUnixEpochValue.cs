/*
 * Shows a big-endian millisecond epoch timestamp read from offset 0. The getter returns null when
 * there is no buffer or the bytes do not parse.
 */
using System;
using Zalvetor.LegacyPlugins.Values;
using Utils.Data;
using Utils.Types;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("SQLite Date", Author = "Zalvetor", Version = "1.0", Date = "01/10/2011", DateFormat = "dd/MM/yyyy")]
    public class MillisecondsUnixEpochValue : ValueDisplayerPlugin
    {
        [ValueProperty(Name = "ValuePropertyNameAndroidEpochJan11970", Path = "ValuePropertyPathDateTimeEpoch")]
        public string TimeValue
        {
            get
            {
                if (Buffer == null)
                    return null;

                DateTime? timestamp = TimeStampFormats.GetTimeStampUnixMilliseconds(Buffer, 0, Endianity.BigEndian);
                if (timestamp == null)
                    return null;

                // The "g" format gives the culture's short date with short time, so seconds and
                // milliseconds are not shown.
                return timestamp.Value.ToString("g");
            }
        }
    }
}
