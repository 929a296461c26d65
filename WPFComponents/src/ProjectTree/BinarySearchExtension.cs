/*
 * Searches a non-generic IList that is already sorted by the given comparer, returning the index
 * of an element that compares equal to the value or, when none does, the index where the value can
 * be inserted to keep the list sorted.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace WPFComponents.ProjectTree {
    internal static class BinarySearchExtension {
        public static int BinarySearch<T>(this IList list, T value) {
            return list.BinarySearch(value, Comparer<T>.Default);
        }

        public static int BinarySearch<T>(this IList list, T value, IComparer<T> comparer) {
            if (Object.ReferenceEquals(null, list))
                throw new ArgumentNullException("list");
            if (Object.ReferenceEquals(null, comparer))
                throw new ArgumentNullException("comparer");

            var lower = 0;
            var upper = list.Count;
            while (lower < upper) {
                var middle = (lower + upper) / 2;
                // Each list element is cast to T, so an element of another type throws. Example:
                // for [1, 3, 5] and value 4, middle 1 gives 4 > 3 so lower becomes 2, middle 2
                // gives 4 < 5 so upper becomes 2, and 2 is returned.
                var comparisonResult = comparer.Compare(value, (T)list[middle]);
                if (comparisonResult == 0)
                    return middle;
                if (comparisonResult < 0)
                    upper = middle;
                else
                    lower = middle + 1;
            }

            if (lower == upper)
                return lower;
            // the value was not found in the list, so we return -1
            return -1;
        }
    }
}
