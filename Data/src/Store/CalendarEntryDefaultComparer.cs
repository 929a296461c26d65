/*
 * Orders CalendarEntry items descending by StartDate: negating CompareTo means an entry with a
 * smaller StartDate sorts after one with a larger StartDate.
 */
using System;
using System.Collections.Generic;

namespace Data.Store
{
    public class CalendarEntryDefaultComparer : IComparer<Data.Models.CalendarEntry>
    {
        #region IComparer<CalendarEntry> Members

        public int Compare(Models.CalendarEntry x, Models.CalendarEntry y)
        {
            return x.StartDate.CompareTo(y.StartDate) * -1;
        }
        #endregion
    }
}
