using System;
using Zalvetor.LegacyPlugins.Search.Configurations;
using Utils.Data;

namespace Zalvetor.LegacyPlugins.Search.String
{
    /// <summary>
    /// Finds every offset whose four bytes, read in TimeStampEndianity and parsed by
    /// TimestampParser, give a date inside the configured range.
    /// </summary>
    public abstract class DateSearch32Bit : DataSearchPlugin
    {
        /// <summary>
        /// Protected rather than private so that it is still seen among the fields of the
        /// subclasses.
        /// </summary>
        [SearchConfigurationInstance]
        protected DatesRangeSearchConfiguration _datesRangeSearchConfiguration;

        private DateTime _minDate, _maxDate;

        protected abstract Func<uint, DateTime?> TimestampParser { get; }
        protected abstract Endianity TimeStampEndianity { get; }

        public override void Init()
        {
            _minDate = _datesRangeSearchConfiguration.MinDate;
            _maxDate = _datesRangeSearchConfiguration.MaxDate;
            RequiredWindowLength = 4;
        }

        public override void SearchInternal(byte[] buffer, int length, int addtionalLength, int overlapLength, SearchResultCollection searchResults)
        {
            for (int i = 0; i + 4 <= length + addtionalLength; i++)
            {
                DateTime? time = TimestampParser(Bits.Read32(buffer, i, TimeStampEndianity));
                if (time == null || time.Value < _minDate || time.Value > _maxDate)
                    continue;

                searchResults.Add(new SearchResult(i, 4, time.Value.ToString(), typeof(DateTime)));
            }
        }
    }
}
