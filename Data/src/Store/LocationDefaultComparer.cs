/*
 * Orders Location items descending by TimeStamp; negation makes a larger TimeStamp compare as
 * smaller, so it sorts first.
 */
using System;
using System.Collections.Generic;
using Data.Models.LocationModels;

namespace Data.Store
{
    public class LocationDefaultComparer : IComparer<Location>
    {
        #region IComparer<Location> Members

        public int Compare(Location x, Location y)
        {
            return x.TimeStamp.CompareTo(y.TimeStamp) * -1;
        }
        #endregion
    }
}
