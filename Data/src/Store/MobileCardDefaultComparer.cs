/*
 * Orders MobileCard items descending by PurchaseTime: CompareTo is negated, so cards with larger
 * PurchaseTime values come before smaller ones.
 */
using System;
using System.Collections.Generic;

namespace Data.Store
{
    public class MobileCardDefaultComparer : IComparer<Data.Models.MobileCard>
    {
        #region IComparer<MobileCard> Members

        public int Compare(Models.MobileCard x, Models.MobileCard y)
        {
            return x.PurchaseTime.CompareTo(y.PurchaseTime) * -1;
        }

        #endregion
    }
}
