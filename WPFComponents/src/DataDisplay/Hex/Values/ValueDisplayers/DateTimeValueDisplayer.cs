using System;
using Utils.Data;
using Zalvetor.LegacyPlugins.Values;

namespace WPFComponents.DataDisplay.Hex.Values.ValueDisplayers
{
    /// <summary>
    /// The first selected bytes as a time in the common counts: seconds since 1970 (Unix), since
    /// 1 Jan 2001, since 6 Jan 1980 (GPS), since 1904 and since 1900, all from four bytes, and the
    /// eight-byte Windows FILETIME; each in both byte orders, in UTC. Counts that give no valid
    /// date show nothing.
    /// </summary>
    internal class DateTimeValueDisplayer : ValueDisplayerPlugin
    {
        private static readonly DateTime Epoch1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime Epoch2001 = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime EpochGps = new DateTime(1980, 1, 6, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime Epoch1904 = new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private static readonly DateTime Epoch1900 = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        [ValueProperty(Path = "ValuePropertyPathDateTimeLittleEndian", Name = "ValuePropertyNameUnixTime")]
        public string UnixTimeLittleEndian { get { return Seconds(Epoch1970, Endianity.LittleEndian); } }

        [ValueProperty(Path = "ValuePropertyPathDateTimeLittleEndian", Name = "ValuePropertyNameEpochJan12001")]
        public string Epoch2001LittleEndian { get { return Seconds(Epoch2001, Endianity.LittleEndian); } }

        [ValueProperty(Path = "ValuePropertyPathDateTimeLittleEndian", Name = "ValuePropertyNameEpochJan61980")]
        public string GpsLittleEndian { get { return Seconds(EpochGps, Endianity.LittleEndian); } }

        [ValueProperty(Path = "ValuePropertyPathDateTimeLittleEndian", Name = "ValuePropertyNameEpochJan11904")]
        public string Epoch1904LittleEndian { get { return Seconds(Epoch1904, Endianity.LittleEndian); } }

        [ValueProperty(Path = "ValuePropertyPathDateTimeLittleEndian", Name = "ValuePropertyNameEpochJan11900")]
        public string Epoch1900LittleEndian { get { return Seconds(Epoch1900, Endianity.LittleEndian); } }

        [ValueProperty(Path = "ValuePropertyPathDateTimeLittleEndian", Name = "ValuePropertyNameFileTime")]
        public string FileTimeLittleEndian { get { return FileTime(Endianity.LittleEndian); } }

        [ValueProperty(Path = "ValuePropertyPathDateTimeBigEndian", Name = "ValuePropertyNameUnixTime")]
        public string UnixTimeBigEndian { get { return Seconds(Epoch1970, Endianity.BigEndian); } }

        [ValueProperty(Path = "ValuePropertyPathDateTimeBigEndian", Name = "ValuePropertyNameEpochJan12001")]
        public string Epoch2001BigEndian { get { return Seconds(Epoch2001, Endianity.BigEndian); } }

        [ValueProperty(Path = "ValuePropertyPathDateTimeBigEndian", Name = "ValuePropertyNameEpochJan61980")]
        public string GpsBigEndian { get { return Seconds(EpochGps, Endianity.BigEndian); } }

        [ValueProperty(Path = "ValuePropertyPathDateTimeBigEndian", Name = "ValuePropertyNameEpochJan11904")]
        public string Epoch1904BigEndian { get { return Seconds(Epoch1904, Endianity.BigEndian); } }

        [ValueProperty(Path = "ValuePropertyPathDateTimeBigEndian", Name = "ValuePropertyNameEpochJan11900")]
        public string Epoch1900BigEndian { get { return Seconds(Epoch1900, Endianity.BigEndian); } }

        [ValueProperty(Path = "ValuePropertyPathDateTimeBigEndian", Name = "ValuePropertyNameFileTime")]
        public string FileTimeBigEndian { get { return FileTime(Endianity.BigEndian); } }

        private string Seconds(DateTime epoch, Endianity endianity)
        {
            var bytes = ValueBytes.Take(Buffer, 4, endianity);
            if (bytes == null)
                return null;

            return epoch.AddSeconds(BitConverter.ToUInt32(bytes, 0)).ToString();
        }

        private string FileTime(Endianity endianity)
        {
            var bytes = ValueBytes.Take(Buffer, 8, endianity);
            if (bytes == null)
                return null;

            long ticks = BitConverter.ToInt64(bytes, 0);
            if (ticks < 0 || ticks > DateTime.MaxValue.ToFileTimeUtc())
                return null;

            return DateTime.FromFileTimeUtc(ticks).ToString();
        }
    }
}
