/*
 * Orders Email items descending by TimeStamp; when x is smaller than y, the negated result is
 * positive, so x follows y.
 */
using System;
using System.Collections.Generic;

namespace Data.Store
{
    public class EmailDefaultComparer : IComparer<Data.Models.Email>
    {
        #region IComparer<Email> Members

        public int Compare(Models.Email x, Models.Email y)
        {
            return x.TimeStamp.CompareTo(y.TimeStamp) * -1;
        }

        #endregion
    }
}
