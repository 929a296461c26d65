using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Utils.Collections
{
    /// <summary>
    /// A list that reports every change. Add and AddRange go through the virtual Insert and
    /// InsertRange, so a subclass that filters or reorders inserts sees every new item. A range
    /// insert raises one Add event holding all new items; Clear and Sort raise Reset.
    /// </summary>
    public class ObservableList<T> : IList<T>, IList, IReadOnlyObservableCollection<T>
    {
        private readonly List<T> _items = new List<T>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The stored items, for subclasses; changing them here raises no events.
        /// </summary>
        protected IList<T> Items
        {
            get { return _items; }
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public T this[int index]
        {
            get { return _items[index]; }
            set
            {
                T oldItem = _items[index];
                _items[index] = value;
                OnPropertyChanged("Item[]");
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, index));
            }
        }

        public void Add(T item)
        {
            Insert(_items.Count, item);
        }

        public void AddRange(IEnumerable<T> items)
        {
            InsertRange(_items.Count, items);
        }

        public virtual void Insert(int index, T item)
        {
            _items.Insert(index, item);
            OnCountChanged();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public virtual void InsertRange(int index, IEnumerable<T> items)
        {
            var added = items.ToList();
            if (added.Count == 0)
                return;

            _items.InsertRange(index, added);
            OnCountChanged();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, index));
        }

        public bool Remove(T item)
        {
            int index = _items.IndexOf(item);
            if (index < 0)
                return false;

            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            T item = _items[index];
            _items.RemoveAt(index);
            OnCountChanged();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        /// <summary>
        /// Removes the first occurrence of each given item; returns how many were found.
        /// </summary>
        public int RemoveRange(IEnumerable<T> items)
        {
            return items.ToList().Count(Remove);
        }

        /// <summary>
        /// Removes the items at the given indexes, all taken before any removal. Indexes out of
        /// range and repeats are skipped; returns how many items were removed.
        /// </summary>
        public int RemoveAtRange(IEnumerable<int> indexes)
        {
            var valid = indexes.Where(i => i >= 0 && i < _items.Count).Distinct().OrderByDescending(i => i).ToList();
            foreach (int index in valid)
                RemoveAt(index);
            return valid.Count;
        }

        /// <summary>
        /// Removes every item that matches; returns how many were removed.
        /// </summary>
        public int RemoveWhere(Func<T, bool> predicate)
        {
            int removed = 0;
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                if (predicate(_items[i]))
                {
                    RemoveAt(i);
                    removed++;
                }
            }
            return removed;
        }

        public void Clear()
        {
            _items.Clear();
            OnCountChanged();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Sort(IComparer<T> comparer)
        {
            _items.Sort(comparer);
            OnPropertyChanged("Item[]");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// A new list holding the same items.
        /// </summary>
        public List<T> CloneShallow()
        {
            return new List<T>(_items);
        }

        public bool Contains(T item)
        {
            return _items.Contains(item);
        }

        public int IndexOf(T item)
        {
            return _items.IndexOf(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnCountChanged()
        {
            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
        }

        #region IList

        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (T)value; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)_items).SyncRoot; }
        }

        int IList.Add(object value)
        {
            Add((T)value);
            return IndexOf((T)value);
        }

        bool IList.Contains(object value)
        {
            return IsCompatible(value) && Contains((T)value);
        }

        int IList.IndexOf(object value)
        {
            return IsCompatible(value) ? IndexOf((T)value) : -1;
        }

        void IList.Insert(int index, object value)
        {
            Insert(index, (T)value);
        }

        void IList.Remove(object value)
        {
            if (IsCompatible(value))
                Remove((T)value);
        }

        private static bool IsCompatible(object value)
        {
            return value is T || (value == null && default(T) == null);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        #endregion
    }
}
