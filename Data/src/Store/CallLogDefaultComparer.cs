/*
 * Orders Call records descending by TimeStamp; the * -1 turns a negative CompareTo into a positive
 * one, putting larger stamps first.
 */
using System;
using System.Collections.Generic;
using Data.Models.TelephonyModels;

namespace Data.Store
{
    public class CallLogDefaultComparer : IComparer<Call>
    {
        #region IComparer<Call> Members

        public int Compare(Call x, Call y)
        {
            return x.TimeStamp.CompareTo(y.TimeStamp) * -1;
        }

        #endregion
    }
}
