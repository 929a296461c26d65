/*
 * Orders MMS items descending by TimeStamp; equal stamps still yield 0 after negation, so the sort
 * decides their order.
 */
using System;
using System.Collections.Generic;
using Data.Models;

namespace Data.Store
{
    public class MMSDefaultComparer : IComparer<Data.Models.MMS>
    {
        #region IComparer<MMS> Members

        public int Compare(MMS x, MMS y)
        {
            return x.TimeStamp.CompareTo(y.TimeStamp) * -1;
        }

        #endregion
    }
}
