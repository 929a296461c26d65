/*
 * Orders InstalledApplication items descending by PurchaseDate.
 */
using System;
using System.Collections.Generic;

namespace Data.Store
{
    public class InstalledApplicationDefaultComparer : IComparer<Data.Models.ApplicationModels.InstalledApplication>
    {
        #region IComparer<InstalledApplication> Members

        public int Compare(Models.ApplicationModels.InstalledApplication x, Models.ApplicationModels.InstalledApplication y)
        {
            // Negating CompareTo reverses it: if x.PurchaseDate is smaller, CompareTo is negative,
            // the result is positive, and x sorts after y.
            return x.PurchaseDate.CompareTo(y.PurchaseDate) * -1;
        }

        #endregion
    }
}
