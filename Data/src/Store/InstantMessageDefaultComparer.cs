/*
 * Orders InstantMessage items ascending by TimeStamp, without the * -1 that the SMS and MMS
 * comparers use, so smaller stamps come first.
 */
using System;
using System.Collections.Generic;

namespace Data.Store
{
    public class InstantMessageDefaultComparer : IComparer<Data.Models.InstantMessage>
    {
        #region IComparer<InstantMessage> Members

        public int Compare(Models.InstantMessage x, Models.InstantMessage y)
        {
            return x.TimeStamp.CompareTo(y.TimeStamp);
        }

        #endregion
    }
}
