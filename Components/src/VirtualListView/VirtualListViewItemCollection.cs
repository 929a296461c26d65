using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Utils.Collections;
using System.Windows.Forms;

namespace Components.VirtualListView
{
    /// <summary>
    /// Item collection for the virtual list view.
    /// </summary>
    /// <remarks>
    /// Uses an ObservableList{ListViewItem} underneath.
    /// </remarks>
    public class VirtualListViewItemCollection : IList<ListViewItem>
    {
        /// <summary>Items underneath.</summary>
        /// <remarks>May be retrieved in derived classes.</remarks>
        protected readonly ObservableList<ListViewItem> _items;
        /// <summary>Owning virtual list view control.</summary>
        protected readonly VirtualListViewControl _owner;

        /// <summary>
        /// Underlying collection change handler.
        /// </summary>
        /// <remarks>
        /// Adds more details over the regular handler, which
        /// is notified of the event anyway.
        /// </remarks>
        /// <param name="sender">Underlying collection.</param>
        /// <param name="e">Additional details.</param>
        protected virtual void OnItemCountChanded(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Fires for every kind of change, including Clear and Sort, so handlers that only
            // count items don't need to inspect the action.
            if (OnItemCountChanged != null) OnItemCountChanged(sender, e); // Regular handler just gets notified
            switch (e.Action)
            {
                // Only Add and Remove carry item lists to OnItemsChanged; Reset, Replace and Move
                // reach only the count handler.
                case NotifyCollectionChangedAction.Add:
                    // Additional notification includes new items
                    if (OnItemsChanged != null) OnItemsChanged(sender, new ItemsChangedEventArgs(e.NewItems, ItemsChangedEventArgs.ChangeType.Add));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Additional notification includes removed items
                    if (OnItemsChanged != null) OnItemsChanged(sender, new ItemsChangedEventArgs(e.OldItems, ItemsChangedEventArgs.ChangeType.Remove));
                    break;
            }
        }
        /// <summary>
        /// Fires when item count changes.
        /// </summary>
        public event EventHandler OnItemCountChanged;
        /// <summary>
        /// Fires when explicit items are added or removed.
        /// </summary>
        public event EventHandler<ItemsChangedEventArgs> OnItemsChanged;
        /// <summary>
        /// Creates a new virtual list view item collection.
        /// </summary>
        /// <remarks>
        /// Attaches to changes so it can notify additional handlers.
        /// </remarks>
        /// <param name="owner">Virtual list view control the collection is used by.</param>
        internal VirtualListViewItemCollection(VirtualListViewControl owner)
        {
            _owner = owner;
            _items = new ObservableList<ListViewItem>();
            // The handler runs synchronously on the calling thread, so subscribers may run off the
            // UI thread when AddRange is not marshalled.
            _items.CollectionChanged += OnItemCountChanded;
        }
        /// <summary>
        /// Adds a single item to the collection.
        /// </summary>
        /// <param name="item">Item to add.</param>
        public void Add(ListViewItem item) // Increases virtual size of owning control
        {
            //Required due to Invoke needed for changing virtual size of control
            if (_owner.InvokeRequired)
            {
                _owner.Invoke(new Action(() => Add(item)));
                return;
            }
            _items.Add(item);
            try
            {
                // Setting VirtualListSize may throw; the item is then taken out again so Count
                // stays equal to the control's virtual size.
                _owner.VirtualListSize += 1;
            }
            catch
            {
                _items.RemoveAt(_items.Count - 1);
                throw;
            }
        }
        /// <summary>
        /// Gets an item enumerator.
        /// </summary>
        /// <returns>Enumerator instance.</returns>
        public IEnumerator<ListViewItem> GetEnumerator()
        {
            return _items.GetEnumerator();
        }
        /// <summary>
        /// Adds multiple items to the collection.
        /// </summary>
        /// <param name="items">Items to add.</param>
        public void AddRange(IEnumerable<ListViewItem> items) // Increases virtual size of owning control
        {
            //Required due to Invoke needed for changing virtual size of control
            if (_owner.InvokeRequired)
            {
                // Invoke blocks until the UI thread has run the add, so callers see the items
                // present on return.
                _owner.Invoke(new Action(() => AddRange(items)));
                return;
            }
            // The delta is measured from Count instead of from the input, so an enumerable that
            // yields nothing or is consumed lazily still gives the exact number added, e.g. 10
            // before and 13 after gives 3.
            int preCount = _items.Count;
            _items.AddRange(items);
            int actualAdded = _items.Count - preCount;
            try
            {
                // As in Add, the items are taken out again on a failure here, so Count stays
                // equal to the control's virtual size.
                _owner.VirtualListSize += actualAdded; 
            }
            catch
            {
                while (_items.Count > preCount) _items.RemoveAt(_items.Count - 1);
                throw;
            }
        }
        /// <summary>
        /// Clears all items from the collection.
        /// </summary>
        public void Clear() // Resets virtual size of owning control
        {
            _items.Clear();
            // Unlike Add, this is not marshalled or guarded, so calling it off the UI thread can
            // throw after the items are already cleared.
            _owner.VirtualListSize = 0;
        }
        /// <summary>
        /// Sorts the items.
        /// </summary>
        /// <param name="comparer">Comparer to use.</param>
        public void Sort(IComparer<ListViewItem> comparer) // Invalidates owning control to update underlying data
        {
            _items.Sort(comparer);
            // The virtual size is unchanged by a sort, so only a repaint is needed for rows to be
            // fetched again in the new order.
            _owner.Invalidate();
        }
        /// <summary>
        /// Checks if a given item is in the collection.
        /// </summary>
        /// <param name="item">Item to find.</param>
        /// <returns>True if the item is present, false otherwise.</returns>
        public bool Contains(ListViewItem item)
        {
            return _items.Contains(item);
        }
        /// <summary>
        /// Copies the collection to the array.
        /// </summary>
        /// <param name="array">Array to copy to.</param>
        /// <param name="arrayIndex">Start index to copy to.</param>
        public void CopyTo(ListViewItem[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }
        /// <summary>
        /// Removes an item from the collection.
        /// </summary>
        /// <param name="item">Item to remove.</param>
        /// <returns>True upon success, false if given item is not present.</returns>
        /// <remarks>
        /// Decreases virtual size of owning control.
        /// </remarks>
        public bool Remove(ListViewItem item)
        {
            if (_items.Remove(item))
            {
                // The size only shrinks when an item was actually found, keeping it equal to
                // Count.
                _owner.VirtualListSize -= 1;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Removes multiple items from the collection.
        /// </summary>
        /// <param name="items">Items to remove.</param>
        /// <returns>Number of items actually removed.</returns>
        /// <remarks>
        /// Decreases virtual size of owning control.
        /// </remarks>
        public int RemoveRange(IEnumerable<ListViewItem> items)
        {
            int removed = _items.RemoveRange(items);
            // Uses the reported removal count, so duplicates or absent items in the input don't
            // over-shrink the virtual size.
            _owner.VirtualListSize -= removed;
            return removed;
        }
        /// <summary>
        /// Removes an item from the collection.
        /// </summary>
        /// <param name="index">Item index to remove.</param>
        /// <remarks>
        /// Decreases virtual size of owning control.
        /// </remarks>
        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
            // RemoveAt on a bad index throws before this line, so the size stays unchanged.
            _owner.VirtualListSize -= 1;
        }
        /// <summary>
        /// Removes multiple items from the collection.
        /// </summary>
        /// <param name="indexes">Indices of items to remove.</param>
        /// <returns>Number of items actually removed.</returns>
        /// <remarks>
        /// Decreases virtual size of owning control.
        /// </remarks>
        public int RemoveAtRange(IEnumerable<int> indexes)
        {
            // The returned count, not the number of indexes passed, drives the size change.
            int removed = _items.RemoveAtRange(indexes);
            _owner.VirtualListSize -= removed;
            return removed;
        }
        /// <summary>
        /// Item count.
        /// </summary>
        public int Count
        {
            get { return _items.Count; }
        }
        /// <summary>
        /// Read-only (false).
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }
        /// <summary>
        /// Gets the index of a given item.
        /// </summary>
        /// <param name="item">Item to find index of.</param>
        /// <returns>Index of item, -1 if not present.</returns>
        public int IndexOf(ListViewItem item)
        {
            return _items.IndexOf(item);
        }
        /// <summary>
        /// Inserts an item to the collection.
        /// </summary>
        /// <param name="index">Index to insert at.</param>
        /// <param name="item">Item to insert.</param>
        /// <remarks>
        /// Increases virtual size of owning control.
        /// </remarks>
        public void Insert(int index, ListViewItem item)
        {
            _items.Insert(index, item);
            // Insert throws on an out-of-range index before the size is changed.
            _owner.VirtualListSize += 1;
        }
        /// <summary>
        /// List accessor by index: gets/sets item in index.
        /// </summary>
        /// <param name="index">Index of item to get or set.</param>
        public ListViewItem this[int index]
        {
            get
            {
                return _items[index];
            }
            set
            {
                // Replacing an item keeps the count, so the virtual size is left as is and no
                // repaint is requested.
                _items[index] = value;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }
}
