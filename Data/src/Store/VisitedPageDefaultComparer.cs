/*
 * Orders VisitedPage items descending by LastVisited; negating CompareTo means a page with a
 * larger LastVisited value sorts ahead.
 */
using System;
using System.Collections.Generic;

namespace Data.Store
{
    public class VisitedPageDefaultComparer : IComparer<Data.Models.VisitedPage>
    {
        #region IComparer<VisitedPage> Members

        public int Compare(Models.VisitedPage x, Models.VisitedPage y)
        {
            return x.LastVisited.CompareTo(y.LastVisited) * -1;
        }

        #endregion
    }
}
