using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Utils.Collections
{
    /// <summary>
    /// An ObservableCollection that can swap its whole content with a single Reset notification
    /// and can pass on notifications raised elsewhere.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Replaces all items with the given ones; listeners get one Reset event.
        /// </summary>
        public void ReplaceRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            var newItems = new List<T>(items);
            Items.Clear();
            foreach (var item in newItems)
                Items.Add(item);

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Raises CollectionChanged with the given arguments, e.g. to forward a change of a
        /// nested collection.
        /// </summary>
        public void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            OnCollectionChanged(e);
        }
    }
}
