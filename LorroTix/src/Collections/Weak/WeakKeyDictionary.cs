using System;
using System.Collections.Generic;

namespace LorroTix.Collections.Weak
{
    /// <summary>
    /// A dictionary that holds its keys weakly: an entry does not keep its key alive, and once the
    /// key is collected the entry is dropped. Values are held strongly until then.
    /// </summary>
    public class WeakKeyDictionary<TKey, TValue> where TKey : class
    {
        private readonly IEqualityComparer<TKey> _comparer = EqualityComparer<TKey>.Default;
        private readonly Dictionary<object, TValue> _entries;
        private int _purgeThreshold = 16;

        public WeakKeyDictionary()
        {
            _entries = new Dictionary<object, TValue>(new WeakKeyComparer<TKey>(_comparer));
        }

        /// <summary>
        /// Throws KeyNotFoundException for a key that is not in the dictionary.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                if (key == null)
                {
                    throw new ArgumentNullException("key");
                }
                return _entries[key];
            }
        }

        /// <summary>
        /// Throws ArgumentException when the key is already in the dictionary.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (_entries.ContainsKey(key))
            {
                throw new ArgumentException("An item with the same key has already been added.", "key");
            }

            // Entries of collected keys are swept now and then rather than on every add.
            if (_entries.Count >= _purgeThreshold)
            {
                RemoveCollectedEntries();
                _purgeThreshold = Math.Max(16, _entries.Count * 2);
            }
            _entries.Add(new WeakKeyReference<TKey>(key, _comparer), value);
        }

        public bool ContainsKey(TKey key)
        {
            return key != null && _entries.ContainsKey(key);
        }

        public bool Remove(TKey key)
        {
            return key != null && _entries.Remove(key);
        }

        private void RemoveCollectedEntries()
        {
            var dead = new List<object>();
            foreach (var entryKey in _entries.Keys)
            {
                if (!((WeakReference)entryKey).IsAlive)
                {
                    dead.Add(entryKey);
                }
            }
            foreach (var entryKey in dead)
            {
                _entries.Remove(entryKey);
            }
        }
    }
}
