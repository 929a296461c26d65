using System;
using System.Collections;
using System.Collections.Generic;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Dictionary that uses weak references to allow objects to be garbage-collected.
    /// </summary>
    /// <remarks>
    /// This collection is used to store weak references. It wraps the objects in a <see cref="Holder"/> instance
    /// that will remove itself when garbage-collected.
    /// </remarks>
    class WeakDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
        where TValue : IWeakable
    {
        /// <summary>
        /// The number of objects currently in the collection.
        /// </summary>
        /// <remarks>
        /// The reported number may be slightly higher than the actual number of objects since some objects in the
        /// collection may have been garbage-collected.
        /// </remarks>
        public int Count
        {
            get
            {
                lock (this)
                {
                    return Inner.Count;
                }
            }
        }

        /// <summary>
        /// Key of all objects in the collection.
        /// </summary>
        public IEnumerable<TKey> Keys
        {
            get
            {
                // The lock is taken at the first MoveNext and held until the enumeration ends or
                // the enumerator is disposed. Consume and dispose it on the thread that started
                // it.
                lock (Inner)
                {
                    foreach (var weakReferencePair in Inner)
                    {
                        var weakReference = weakReferencePair.Value;
                        if (weakReference.IsAlive)
                        {
                            yield return weakReferencePair.Key;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All objects in the collection.
        /// </summary>
        public IEnumerable<TValue> Values
        {
            get
            {
                lock (Inner)
                {
                    foreach (var weakReferencePair in Inner)
                    {
                        var weakReference = weakReferencePair.Value;
                        if (weakReference.IsAlive)
                        {
                            yield return ((Holder)weakReference.Target).Value;
                        }
                    }
                }
            }
        }

        /// <summary>Dictionary containing weak references</summary>
        private Dictionary<TKey,WeakReference> Inner
        {
            get
            {
                return _inner;
            }
        }

        /// <summary>
        /// Adds an object to the dictionary under the given key.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            lock (Inner)
            {
                var holder = new Holder(this, value, key);
                // The weak reference targets the holder, not the value. Dictionary.Add throws
                // ArgumentException for a key already present, even one whose holder was collected
                // but not yet removed.
                Inner.Add(key, new WeakReference(holder));
            }
        }

        /// <summary>
        /// Removes an object from the dictionary.
        /// </summary>
        public void Remove(TKey key)
        {
            lock (Inner)
            {
                // An absent key is ignored.
                Inner.Remove(key);
            }
        }

        /// <summary>
        /// Tests whether the collection contains an object mapped to the given key.
        /// </summary>
        public bool ContainsKey(TKey key)
        {
            lock (Inner)
            {
                WeakReference weakReference;
                // A collected entry reports false but stays in Inner until TryGetValue or the
                // holder's finalizer removes it.
                return Inner.TryGetValue(key, out weakReference) && weakReference.IsAlive;
            }
        }

        /// <summary>
        /// Gets the object mapped to the given key.
        /// </summary>
        /// <exception cref="ArgumentException">No object is mapped to this key.</exception>
        public TValue this[TKey key]
        {
            get
            {
                lock (Inner)
                {
                    // An absent key throws KeyNotFoundException here. The ArgumentException below
                    // only covers an entry whose holder was collected.
                    var weakReference = Inner[key];
                    if (weakReference.IsAlive)
                    {
                        var holder = (Holder) weakReference.Target;
                        return holder.Value;
                    }
                }

                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Removes the object stored in the given <see cref="Holder"/>.
        /// </summary>
        private void RemoveWeak(Holder holder)
        {
            lock (Inner)
            {
                WeakReference weakReference;
                if (!Inner.TryGetValue(holder.Key, out weakReference))
                {
                    return;
                }

                // Short weak references are cleared before finalizers run, so the entry of the
                // holder being finalized is already dead. A live entry belongs to a newer holder
                // added under the same key after a Remove, and must stay.
                if (weakReference.IsAlive)
                {
                    return;
                }

                Inner.Remove(holder.Key);
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.Generic.IEnumerable<KeyValuePair<TKey, TValue>>)this).GetEnumerator();
        }

        /// <summary>
        /// Enumerates over all contained objects.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Same locking as Keys. Calling Add, Remove or TryGetValue inside the loop re-enters
            // the lock on the same thread, changes Inner and makes the enumeration throw.
            lock (Inner)
            {
                foreach (var pair in Inner)
                {
                    var weakReference = pair.Value;
                    if (weakReference.IsAlive)
                    {
                        yield return new KeyValuePair<TKey, TValue>(pair.Key, ((Holder) weakReference.Target).Value);
                    }
                }
            }
        }


        internal bool TryGetValue(TKey key, out TValue result)
        {
            lock (Inner)
            {
                WeakReference weakReference;
                if (!Inner.TryGetValue(key, out weakReference))
                {
                    result = default(TValue);
                    return false;
                }
                // Target is read once, because testing IsAlive and then reading Target could see
                // the holder collected in between.
                var holder = weakReference.Target as Holder;
                if (holder == null)
                {
                    result = default(TValue);
                    // Dead entries are dropped here as well as by the holder's finalizer.
                    Inner.Remove(key);
                    return false;
                }
                result = holder.Value;
                return true;
            }
        }

        /// <summary>
        /// Object to be stored in <see cref="Inner"/>.
        /// </summary>
        /// <remarks>
        /// This object has a finalizer that will call the <see cref="RemoveWeak"/> method of its dictionary
        /// when it is finalized to remove an empty <see cref="WeakReference"/> used to store it.
        /// </remarks>
        private class Holder
        {
            public Holder(WeakDictionary<TKey, TValue> dictionary, TValue value, TKey key)
            {
                Dictionary = dictionary;
                Value = value;
                Key = key;
                var v = Value;
                // The value references its holder, so the holder stays reachable exactly as long
                // as the value does, and the weak reference dies with the value.
                v.WeakHolder = this;
            }

            /// <summary>
            /// Runs on the finalizer thread. RemoveWeak takes the dictionary lock, so waiting for
            /// pending finalizers while holding that lock would deadlock.
            /// </summary>
            ~Holder()
            {
                Dictionary.RemoveWeak(this);
            }
            private readonly WeakDictionary<TKey, TValue> Dictionary;
            public TValue Value
            {
                get;
                set;
            }

            public TKey Key
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Dictionary that holds the weak references. Access to this must be synchronized.
        /// </summary>
        private readonly Dictionary<TKey, WeakReference> _inner = new Dictionary<TKey, WeakReference>();
    }
}
