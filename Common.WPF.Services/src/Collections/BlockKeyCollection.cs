using System;
using System.Collections.Generic;
using System.Threading;

namespace Common.Infrastructure.Collections
{
    /// <summary>
    /// Items kept in the order they were added and found again by the key that the key function
    /// gives them. A reader takes the oldest with Peek, which waits while the collection is empty,
    /// and removes it with Remove once it is handled, so it stays findable until then.
    /// </summary>
    public class BlockKeyCollection<TKey, TValue> where TValue : class
    {
        private readonly Func<TValue, TKey> _keySelector;
        private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();
        private readonly LinkedList<TKey> _order = new LinkedList<TKey>();
        private bool _isCompleted;

        public BlockKeyCollection(Func<TValue, TKey> keySelector)
        {
            if (keySelector == null)
            {
                throw new ArgumentNullException("keySelector");
            }
            _keySelector = keySelector;
        }

        /// <summary>
        /// Raised when Remove takes out the last item, and when Peek finds the collection empty
        /// before it waits.
        /// </summary>
        public event Action OnEmpty;

        public int Count
        {
            get
            {
                lock (_items)
                {
                    return _items.Count;
                }
            }
        }

        /// <summary>
        /// Once set, Peek answers null at once.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                lock (_items)
                {
                    return _isCompleted;
                }
            }
            set
            {
                lock (_items)
                {
                    _isCompleted = value;
                    Monitor.PulseAll(_items);
                }
            }
        }

        /// <summary>
        /// An item whose key is already held replaces the held one and keeps its place.
        /// </summary>
        public void Add(TValue item)
        {
            TKey key = _keySelector(item);
            lock (_items)
            {
                if (!_items.ContainsKey(key))
                {
                    _order.AddLast(key);
                }
                _items[key] = item;
                Monitor.PulseAll(_items);
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (_items)
            {
                return _items.TryGetValue(key, out value);
            }
        }

        /// <summary>
        /// The oldest item, left in the collection; waits while the collection is empty, and is null
        /// when the collection is completed.
        /// </summary>
        public TValue Peek()
        {
            while (true)
            {
                lock (_items)
                {
                    if (_isCompleted)
                    {
                        return null;
                    }
                    if (_order.Count > 0)
                    {
                        return _items[_order.First.Value];
                    }
                }

                RaiseOnEmpty();

                lock (_items)
                {
                    if (!_isCompleted && _order.Count == 0)
                    {
                        Monitor.Wait(_items);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the item held under the item's key, if it is that very item.
        /// </summary>
        public bool Remove(TValue item)
        {
            TKey key = _keySelector(item);
            bool empty;
            lock (_items)
            {
                TValue held;
                if (!_items.TryGetValue(key, out held) || !ReferenceEquals(held, item))
                {
                    return false;
                }
                _items.Remove(key);
                _order.Remove(key);
                empty = _items.Count == 0;
            }
            if (empty)
            {
                RaiseOnEmpty();
            }
            return true;
        }

        private void RaiseOnEmpty()
        {
            var onEmpty = OnEmpty;
            if (onEmpty != null)
            {
                onEmpty();
            }
        }
    }
}
