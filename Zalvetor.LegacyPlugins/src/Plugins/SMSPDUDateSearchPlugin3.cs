/*
 * Searches for SMS PDU timestamps within a date range. Init copies the range bounds.
 * SearchInternal asks the little-endian PDU parser for a date at every offset, keeps dates between
 * the bounds and reports each one as a six-byte DateTime hit.
 */
using System;
using Zalvetor.LegacyPlugins.DynamicDialog.Design;
using Zalvetor.LegacyPlugins.Search.Configurations;
using Zalvetor.LegacyPlugins.Search.String;
using Utils.Data;
using Utils.Types;

namespace Zalvetor.LegacyPlugins.Plugins
{
    [UserPlugin("SMS PDU date search", Author = "Zalvetor", Version = "1.0", Date = "16/04/2000", DateFormat = "dd/MM/yyyy")]
    [SearchProvider("SMS PDU dates", "Dates", Description = "SearchProviderDescriptionSMSPDUDates")]
    public class SMSPDUDateSearchPlugin3 : DataSearchPlugin
    {
        [SearchConfigurationInstance]
        private DatesRangeSearchConfiguration _datesRangeSearchConfiguration;

        #region Private variables
        private DateTime _minDate, _maxDate;
        #endregion

        public override void Init()
        {
            _minDate = _datesRangeSearchConfiguration.MinDate;
            _maxDate = _datesRangeSearchConfiguration.MaxDate;
            RequiredWindowLength = 6;
        }

        public override void SearchInternal(byte[] buffer, int length, int addtionalLength, int overlapLength, SearchResultCollection searchResults)
        {
            if (length + addtionalLength < 5)
                return;

            // This bound leaves at least seven bytes from each start i, more than the six bytes a
            // hit covers.
            for (int i = 0; i < length + addtionalLength - 6; i++)
            {
                DateTime? time = TimeStampFormats.GetTimeStampPDU(buffer, i, Endianity.LittleEndian);
                if (time == null)
                    continue;
                // Both bounds are inclusive: a date equal to the minimum or the maximum is kept.
                if (time.Value < _minDate)
                    continue;
                if (time.Value > _maxDate)
                    continue;

                string stringTime = time.Value.ToString();
                // Passing typeof(DateTime) marks the hit as a date, unlike the number searches,
                // which pass only the text.
                SearchResult smsSearchResult = new SearchResult(i, 6, stringTime, typeof(DateTime));

                searchResults.Add(smsSearchResult);
            }
        }
    }
}
