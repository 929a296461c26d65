using System;
using System.Collections.Generic;

namespace Common.Infrastructure.Extensions
{
    /// <summary>
    /// List&lt;T&gt;.BinarySearch for any IList&lt;T&gt; (observable collections of tree nodes kept
    /// sorted), with the same result: the index of an equal element, or the bitwise complement
    /// of the index where the item would be inserted to keep the list sorted.
    /// </summary>
    public static class ListExtensions
    {
        public static int BinarySearch<T>(this IList<T> list, T item)
        {
            return list.BinarySearch(item, Comparer<T>.Default);
        }

        /// <summary>
        /// The list must already be sorted by the comparer. Among equal elements any one of them
        /// may be found.
        /// </summary>
        public static int BinarySearch<T>(this IList<T> list, T item, IComparer<T> comparer)
        {
            if (list == null)
                throw new ArgumentNullException("list");
            if (comparer == null)
                comparer = Comparer<T>.Default;

            int lower = 0;
            int upper = list.Count - 1;
            while (lower <= upper)
            {
                int middle = lower + ((upper - lower) >> 1);
                int comparison = comparer.Compare(list[middle], item);
                if (comparison == 0)
                    return middle;
                if (comparison < 0)
                    lower = middle + 1;
                else
                    upper = middle - 1;
            }
            return ~lower;
        }
    }
}
