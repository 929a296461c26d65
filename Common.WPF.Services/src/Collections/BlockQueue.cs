using System;
using System.Collections.Generic;
using System.Threading;

namespace Common.Infrastructure.Collections
{
    /// <summary>
    /// First-in first-out queue for one or more worker threads: GetNext waits until an item is
    /// added, and answers null once the queue is marked completed.
    /// </summary>
    public class BlockQueue<T> where T : class
    {
        private readonly Queue<T> _items = new Queue<T>();
        private bool _isCompleted;

        /// <summary>
        /// Raised on the reader's thread each time GetNext finds the queue empty and is about to
        /// wait, that is once everything taken before has been handled.
        /// </summary>
        public event Action OnEmpty;

        /// <summary>
        /// Once set, GetNext answers null at once and items still queued are dropped.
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

        public void Add(T item)
        {
            lock (_items)
            {
                _items.Enqueue(item);
                Monitor.PulseAll(_items);
            }
        }

        /// <summary>
        /// Takes the oldest item, waiting while the queue is empty; null when the queue is completed.
        /// </summary>
        public T GetNext()
        {
            while (true)
            {
                lock (_items)
                {
                    if (_isCompleted)
                    {
                        return null;
                    }
                    if (_items.Count > 0)
                    {
                        return _items.Dequeue();
                    }
                }

                // Raised outside the lock, so handlers may add items or complete the queue.
                var onEmpty = OnEmpty;
                if (onEmpty != null)
                {
                    onEmpty();
                }

                lock (_items)
                {
                    if (!_isCompleted && _items.Count == 0)
                    {
                        Monitor.Wait(_items);
                    }
                }
            }
        }
    }
}
