/*
 * Binary search over a non-generic IList sorted by the given comparer, with Comparer<T>.Default
 * when none is passed; each element read is cast to T.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Presentation.ProjectTree
{
    static class BinarySearchExtension
    {
        public static int BinarySearch<T>(this IList list, T value)
        {
            return list.BinarySearch<T>(value, Comparer<T>.Default);
        }

        public static int BinarySearch<T>(this IList list, T value, IComparer<T> comparer)
        {
            if (ReferenceEquals(null, list))
                throw new ArgumentNullException("list");

            if (ReferenceEquals(null, comparer))
                throw new ArgumentNullException("comparer");

            int lower = 0;
            int upper = list.Count;

            // Returns the index of a matching element (any one of several equal ones), or else the
            // index where the value would be inserted. For [2, 5, 9] and 6, lower goes from 0 to 2
            // and upper from 3 to 2, so 2 is returned.
            while (lower < upper)
            {
                int middle = (lower + upper) / 2;
                int comparisonResult = comparer.Compare(value, (T)list[middle]);
                if (comparisonResult == 0)
                    return middle;
                else if (comparisonResult < 0)
                    upper = middle;
                else
                    lower = middle + 1;
            }

            if (lower == upper)
                return lower;
            else
                return -1;
        }
    }
}
