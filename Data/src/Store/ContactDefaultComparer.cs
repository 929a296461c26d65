/*
 * Orders Contact items ascending by Name; passing a null Contact as x throws
 * NullReferenceException when compared.
 */
using System;
using System.Collections.Generic;
using Data.Models.ContactModels;

namespace Data.Store
{
    public class ContactDefaultComparer : IComparer<Contact>
    {
        #region IComparer<Contact> Members

        public int Compare(Contact x, Contact y)
        {
            return x.Name.CompareTo(y.Name);
        }
        #endregion
    }
}
