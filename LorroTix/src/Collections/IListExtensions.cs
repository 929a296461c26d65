using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LorroTix.Collections
{
    public static class IListExtensions
    {
        public static void Sort<T>(this IList<T> list)
        {
            list.Sort(Comparer<T>.Default);
        }

        /// <summary>
        /// Sorts in place and keeps equal items in their order. An ObservableCollection is sorted with
        /// Move, so each item stays in the collection the whole time (a DataGrid's columns, for one,
        /// refuse to hold a column twice); any other list is sorted through its indexer.
        /// </summary>
        public static void Sort<T>(this IList<T> list, IComparer<T> comparer)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            if (comparer == null)
            {
                throw new ArgumentNullException("comparer");
            }

            var observable = list as ObservableCollection<T>;

            // Insertion sort: few comparisons on the short, nearly sorted lists this serves, and it
            // never moves an item past one it does not compare greater than.
            for (int i = 1; i < list.Count; i++)
            {
                T item = list[i];
                int j = i;
                if (observable != null)
                {
                    while (j > 0 && comparer.Compare(list[j - 1], item) > 0)
                    {
                        j--;
                    }
                    if (j != i)
                    {
                        observable.Move(i, j);
                    }
                }
                else
                {
                    while (j > 0 && comparer.Compare(list[j - 1], item) > 0)
                    {
                        list[j] = list[j - 1];
                        j--;
                    }
                    if (j != i)
                    {
                        list[j] = item;
                    }
                }
            }
        }
    }
}
