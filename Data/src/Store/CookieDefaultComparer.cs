/*
 * Orders Cookie items descending by CreationTime: negating the comparison places cookies with
 * larger CreationTime values before smaller ones.
 */
using System;
using System.Collections.Generic;

namespace Data.Store
{
    public class CookieDefaultComparer : IComparer<Data.Models.Cookie>
    {
        #region IComparer<Cookie> Members

        public int Compare(Models.Cookie x, Models.Cookie y)
        {
            return x.CreationTime.CompareTo(y.CreationTime) * -1;
        }

        #endregion
    }
}
