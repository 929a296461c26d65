using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Utils.Collections
{
    /// <summary>
    /// An observable list kept in the order of its comparer: an inserted item goes after all
    /// items that compare equal to it, whatever index is asked for. Without a comparer it is a
    /// plain observable list.
    /// </summary>
    public class ObservableSortedList<T> : ObservableList<T>
    {
        public ObservableSortedList() : this(null)
        {
        }

        public ObservableSortedList(IComparer<T> comparer)
        {
            Comparer = comparer;
        }

        public IComparer<T> Comparer { get; private set; }

        public override void Insert(int index, T item)
        {
            base.Insert(Comparer == null ? index : UpperBound(item), item);
        }

        /// <summary>
        /// With a comparer the new items are merged into place in one pass and reported as one
        /// Add event without an index, since they need not end up side by side.
        /// </summary>
        public override void InsertRange(int index, IEnumerable<T> items)
        {
            if (Comparer == null)
            {
                base.InsertRange(index, items);
                return;
            }

            var added = items.ToList();
            if (added.Count == 0)
                return;

            // OrderBy is stable, so equal new items keep their given order; on ties the items
            // already held come first.
            var sortedAdded = added.OrderBy(item => item, Comparer).ToList();
            var merged = new List<T>(Items.Count + added.Count);
            int i = 0, j = 0;
            while (i < Items.Count && j < sortedAdded.Count)
            {
                if (Comparer.Compare(sortedAdded[j], Items[i]) < 0)
                    merged.Add(sortedAdded[j++]);
                else
                    merged.Add(Items[i++]);
            }
            while (i < Items.Count)
                merged.Add(Items[i++]);
            while (j < sortedAdded.Count)
                merged.Add(sortedAdded[j++]);

            Items.Clear();
            foreach (var item in merged)
                Items.Add(item);

            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added));
        }

        private int UpperBound(T item)
        {
            int low = 0, high = Items.Count;
            while (low < high)
            {
                int middle = low + (high - low) / 2;
                if (Comparer.Compare(item, Items[middle]) < 0)
                    high = middle;
                else
                    low = middle + 1;
            }
            return low;
        }
    }
}
