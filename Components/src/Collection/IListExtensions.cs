/*
 * Sorts a range of any IList<T> in place with a quicksort that picks median-of-three pivots. The
 * shorter overloads cover the whole list and default to Comparer<T>.Default. A null comparer or
 * non-positive length leaves the list untouched.
 */
using System.Collections.Generic;

namespace Components.Collection
{
	public static class IListExtensions
	{
		public static void Sort<T>(this IList<T> collection)
		{
			collection.Sort(0, collection.Count, Comparer<T>.Default);
		}

		public static void Sort<T>(this IList<T> collection, IComparer<T> comparer)
		{
			collection.Sort(0, collection.Count, comparer);
		}

		public static void Sort<T>(this IList<T> collection, int index, int length, IComparer<T> comparer)
		{
			if (comparer == null || length <= 0) { return; }

			// Turns the length into an inclusive end index: index 2 with length 5 sorts positions
			// 2 through 6.
			QuickSort(collection, index, index + (length - 1), comparer);
		}

		/// <summary>
		/// Implements the Quick Sort Algorithm. Details of which can be found
		/// here:
		/// http://www.sorting-algorithms.com/quick-sort
		/// </summary>
		/// <param name="collection">The collection to sort</param>
		/// <param name="left"></param>
		/// <param name="right"></param>
		/// <param name="comparer"></param>
		private static void QuickSort<T>(IList<T> collection, int left, int right, IComparer<T> comparer)
		{
			do
			{
				int i = left;
				int j = right;
				int middle = i + ((j - i) >> 1);
				// These three swaps put the left, middle and right items in order, so the middle
				// item is their median and serves as the pivot.
				SwapIfGreaterWithItems(collection, i, middle, comparer);
				SwapIfGreaterWithItems(collection, i, j, comparer);
				SwapIfGreaterWithItems(collection, middle, j, comparer);

				T current = collection[middle];
				do
				{
					while (comparer.Compare(collection[i], current) < 0) { i++; }
					while (comparer.Compare(current, collection[j]) < 0) { j--; }
					// Once the scans cross, the partition is done; equal indexes still step past
					// each other below.
					if (i > j) { break; }
					if (i < j)
					{
						T temp = collection[i];
						collection[i] = collection[j];
						collection[j] = temp;
					}

					i++;
					j--;
				} while (i <= j);

				// Recursing into the smaller side and looping on the larger one keeps the
				// recursion depth logarithmic in the range length.
				if (j - left <= right - i)
				{
					if (left < j) { QuickSort(collection, left, j, comparer); }
					left = i;
				}
				else
				{
					if (i < right) { QuickSort(collection, i, right, comparer); }
					right = j;
				}
			} while (left < right);
		}

		private static void SwapIfGreaterWithItems<T>(IList<T> collection, int a, int b, IComparer<T> comparer)
		{
			// a equals b when the range has one or two items and middle coincides with left, so
			// such indexes are skipped.
			if (a != b && comparer.Compare(collection[a], collection[b]) > 0)
			{
				T temp = collection[a];
				collection[a] = collection[b];
				collection[b] = temp;
			}
		}
	}
}
