/*
 * Orders PoweringEvent items descending by TimeStamp; when x is larger than y, CompareTo is
 * positive and becomes negative after negation, so x comes first.
 */
using System;
using System.Collections.Generic;

namespace Data.Store
{
    public class PoweringEventDefaultComparer : IComparer<Data.Models.PoweringEvent>
    {
        #region IComparer<PoweringEvent> Members

        public int Compare(Models.PoweringEvent x, Models.PoweringEvent y)
        {
            return x.TimeStamp.CompareTo(y.TimeStamp) * -1;
        }

        #endregion
    }
}
