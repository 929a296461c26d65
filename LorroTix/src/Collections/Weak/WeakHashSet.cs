using System;
using System.Collections.Generic;

namespace LorroTix.Collections.Weak
{
    /// <summary>
    /// A set that holds its items weakly: being in the set does not keep an item alive, and a
    /// collected item drops out. Items are compared with their own Equals and GetHashCode.
    /// </summary>
    public class WeakHashSet<T> where T : class
    {
        private readonly IEqualityComparer<T> _comparer = EqualityComparer<T>.Default;
        private readonly HashSet<object> _items;
        private int _purgeThreshold = 16;

        public WeakHashSet()
        {
            _items = new HashSet<object>(new WeakKeyComparer<T>(_comparer));
        }

        /// <summary>
        /// Counts only items that are still alive.
        /// </summary>
        public int Count
        {
            get
            {
                RemoveCollectedItems();
                return _items.Count;
            }
        }

        /// <summary>
        /// Returns false when an equal item is already in the set.
        /// </summary>
        public bool Add(T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            if (_items.Contains(item))
            {
                return false;
            }

            // Dead entries are swept now and then rather than on every add.
            if (_items.Count >= _purgeThreshold)
            {
                RemoveCollectedItems();
                _purgeThreshold = Math.Max(16, _items.Count * 2);
            }
            return _items.Add(new WeakKeyReference<T>(item, _comparer));
        }

        public bool Remove(T item)
        {
            return item != null && _items.Remove(item);
        }

        public bool Contains(T item)
        {
            return item != null && _items.Contains(item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        private void RemoveCollectedItems()
        {
            _items.RemoveWhere(entry => !((WeakReference)entry).IsAlive);
        }
    }
}
