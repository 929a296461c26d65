/*
 * Orders longs ascending but never returns zero, so equal values count as smaller.
 */
using System.Collections.Generic;

namespace DataFilesHandler
{
    internal class NodeOffsetComparer : IComparer<long>
    {
        public int Compare(long x, long y)
        {
            if (x > y)
                return 1;
            return -1; //if equal or less than
        }
    }
}
