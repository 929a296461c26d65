/*
 * Orders CarvedString items ascending by Value, using Value's own CompareTo; a null x throws
 * NullReferenceException.
 */
using System;
using System.Collections.Generic;

namespace Data.Store
{
    public class CarvedStringDefaultComparer : IComparer<Data.Models.CarvedString>
    {
        #region IComparer<CarvedString> Members

        public int Compare(Models.CarvedString x, Models.CarvedString y)
        {
            return x.Value.CompareTo(y.Value);
        }

        #endregion
    }
}
