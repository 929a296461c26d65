using System.Collections;
using System.ComponentModel;

namespace Data.Core
{
    /// <summary>
    /// Base of the comparers that order the rows of one type by the column named in Column. The
    /// comparison is always ascending: the grid applies Direction itself, by swapping the rows it
    /// compares. Objects that are not T compare as equal.
    /// </summary>
    public abstract class CustomSort<T> : ICustomSort
        where T : class
    {
        public ListSortDirection Direction { get; set; }

        public string Column { get; set; }

        public abstract int Compare(T x, T y);

        int IComparer.Compare(object x, object y)
        {
            var first = x as T;
            var second = y as T;
            if (first == null || second == null)
                return 0;

            return Compare(first, second);
        }
    }
}
