/*
 * Orders SMS items descending by TimeStamp, negating CompareTo so that larger stamps sort ahead of
 * smaller ones.
 */
using System;
using System.Collections.Generic;
using Data.Models;

namespace Data.Store
{
    public class SMSDefaultComparer : IComparer<SMS>
    {
        #region IComparer<SMS> Members

        public int Compare(SMS x, SMS y)
        {
            return x.TimeStamp.CompareTo(y.TimeStamp) * -1;
        }

        #endregion
    }
}
