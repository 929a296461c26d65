/*
 * Orders Password items ascending by Account, using Account's own CompareTo; a null x throws
 * NullReferenceException during comparison.
 */
using System;
using System.Collections.Generic;
using Data.Models;

namespace Data.Store
{
    public class PasswordDefaultComparer : IComparer<Password>
    {
        #region IComparer<Password> Members

        public int Compare(Password x, Password y)
        {
            return x.Account.CompareTo(y.Account);
        }
        #endregion
    }
}
