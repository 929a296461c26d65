/*
 * Orders UserAccount items ascending by Name, by the same rule as the Contact comparer; a null x
 * throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using Data.Models.ContactModels;

namespace Data.Store
{
    public class UserAccountDefaultComparer : IComparer<UserAccount>
    {
        #region IComparer<UserAccount> Members

        public int Compare(UserAccount x, UserAccount y)
        {
            return x.Name.CompareTo(y.Name);
        }
        #endregion
    }
}
