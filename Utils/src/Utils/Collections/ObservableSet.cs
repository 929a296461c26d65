using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Utils.Collections
{
    /// <summary>
    /// A set that keeps its items in the order they were first added and reports every change.
    /// Adding an item already held changes nothing and raises nothing.
    /// </summary>
    public class ObservableSet<T> : ICollection<T>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly List<T> _order = new List<T>();
        private readonly HashSet<T> _set = new HashSet<T>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Count
        {
            get { return _order.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// False when the item was already held.
        /// </summary>
        public bool Add(T item)
        {
            if (!_set.Add(item))
                return false;

            _order.Add(item);
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, _order.Count - 1));
            return true;
        }

        void ICollection<T>.Add(T item)
        {
            Add(item);
        }

        /// <summary>
        /// Adds the items not yet held, reported as one Add event; false when none was new.
        /// </summary>
        public bool AddRange(IEnumerable<T> items)
        {
            int start = _order.Count;
            var added = new List<T>();
            foreach (var item in items)
            {
                if (_set.Add(item))
                {
                    _order.Add(item);
                    added.Add(item);
                }
            }

            if (added.Count == 0)
                return false;

            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, added, start));
            return true;
        }

        public bool Remove(T item)
        {
            if (!_set.Remove(item))
                return false;

            int index = _order.IndexOf(item);
            _order.RemoveAt(index);
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            return true;
        }

        public void Clear()
        {
            _set.Clear();
            _order.Clear();
            OnChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Contains(T item)
        {
            return _set.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _order.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _order.GetEnumerator();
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

        private void OnChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs("Count"));
            OnCollectionChanged(e);
        }
    }
}
