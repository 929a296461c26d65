/*
 * Orders SearchedItem items descending by TimeStamp; the negated CompareTo places entries with
 * larger TimeStamp values before those with smaller ones.
 */
using System;
using System.Collections.Generic;

namespace Data.Store
{
    public class SearchedItemDefaultComparer : IComparer<Data.Models.SearchedItem>
    {
        #region IComparer<SearchedItem> Members

        public int Compare(Models.SearchedItem x, Models.SearchedItem y)
        {
            return x.TimeStamp.CompareTo(y.TimeStamp) * -1;
        }

        #endregion
    }
}
