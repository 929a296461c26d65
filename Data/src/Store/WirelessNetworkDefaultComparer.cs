/*
 * Orders WirelessNetwork items descending by LastConnection; negating CompareTo turns the positive
 * result for the larger value into a negative one, placing it first.
 */
using System;
using System.Collections.Generic;

namespace Data.Store
{
    public class WirelessNetworkDefaultComparer : IComparer<Data.Models.WirelessNetwork>
    {
        #region IComparer<WirelessNetwork> Members

        public int Compare(Models.WirelessNetwork x, Models.WirelessNetwork y)
        {
            return x.LastConnection.CompareTo(y.LastConnection) * -1;
        }

        #endregion
    }
}
