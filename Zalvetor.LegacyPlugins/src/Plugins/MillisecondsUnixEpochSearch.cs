/*
 * Finds six-byte big-endian millisecond timestamps that fall within a configured date range. Init
 * turns the range into millisecond counts relative to the date the parser returns for zero.
 * SearchInternal then slides a 48-bit window one byte at a time, rejects out-of-range values with
 * integer compares and parses only the values that remain.
 */
using System;
using Zalvetor.LegacyPlugins.DynamicDialog.Design;
using Zalvetor.LegacyPlugins.Search.Configurations;
using Zalvetor.LegacyPlugins.Search.String;
using Utils.Data;
using Utils.Types;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("Android", Author = "Zalvetor", Version = "1.0", Date = "01/10/2011", DateFormat = "dd/MM/yyyy")]
    [SearchProvider("Android", "Dates", Description = "SearchProviderDescriptionBigEndianMilliseconds")]
    public class MillisecondsUnixEpochSearch : DataSearchPlugin
    {
        #region Private variables
        private ulong _min, _max;
        #endregion

        [SearchConfigurationInstance]
        private DatesRangeSearchConfiguration _datesRangeSearchConfiguration;

        public override void Init()
        {
            _min = (ulong)(_datesRangeSearchConfiguration.MinDate - TimeStampFormats.GetTimeStampUnixMilliseconds(0ul).Value).TotalMilliseconds;
            _max = (ulong)(_datesRangeSearchConfiguration.MaxDate - TimeStampFormats.GetTimeStampUnixMilliseconds(0ul).Value).TotalMilliseconds;
            RequiredWindowLength = 6;
        }

        public override void SearchInternal(byte[] buffer, int length, int addtionalLength, int overlapLength, SearchResultCollection searchResults)
        {
            if (length + addtionalLength < 6)
                return;

            // read in same endianity as the value plugin for easier debugging
            ulong timestamp = Bits.Read32(buffer, 0, Endianity.BigEndian);
            ulong temp = Bits.Read16(buffer, 4, Endianity.BigEndian);
            timestamp <<= 16;
            timestamp |= temp;
            // After this shift the value holds bytes 0 to 4, so the first loop pass, which shifts
            // in buffer[5], yields exactly bytes 0 to 5.
            timestamp >>= 8;

            for (int i = 0; i < length + addtionalLength - 6; i++)
            {
                // Masking to 48 bits drops the byte that slid out; at offset i the value is bytes
                // i to i + 5, with buffer[i] most significant.
                timestamp = (timestamp << 8) & 0xffffffffffff;
                timestamp |= buffer[i + 5];

                // These integer bounds reject most offsets before any date is built.
                if (timestamp < _min || timestamp > _max)
                    continue;

                DateTime? timeStamp = TimeStampFormats.GetTimeStampUnixMilliseconds(timestamp);
                if (timeStamp == null)
                    continue;

                int bytesLength = 6;
                string time = timeStamp.Value.ToString();
                SearchResult searchResult = new SearchResult(i, bytesLength, time);
                searchResults.Add(searchResult);
            }
        }
    }
}
