/*
 * Adds a one-to-one dictionary to a configlet collection, mapping a key from a caller-supplied
 * function to an item. Add, AddRange, Remove and Set keep the index in step with the items, and,
 * as in the grouping variant, these methods hide the base ones rather than override them.
 */
using System;
using System.Collections.Generic;

namespace Services.Configuration
{
    public class IndexingConfigletCollection<T, TKey> : ConfigletCollection<T> where T : IConfiglet, new()
    {
        #region Private

        private Func<T, TKey> _indexFunc;
        private readonly Dictionary<TKey, T> _indexItems = new Dictionary<TKey, T>(); 

        #endregion
        
        #region Constructors

        public IndexingConfigletCollection(ConfigurationSection section, Func<T, TKey> indexFunc) : base(section)
        {
            _indexFunc = indexFunc;
        }

        #endregion

        #region Public method

        public void Add(T item)
        {
            base.Add(item);
            IndexItem(item);
        }

        private void IndexItem(T item)
        {
            // Assignment overwrites: if items A and B produce the same key, the later one, B, is
            // what a lookup returns.
            _indexItems[_indexFunc(item)] = item;
        }

        public void AddRange(IEnumerable<T> items)
        {
            base.AddRange(items);
            foreach (T item in items)
            {
                IndexItem(item);
            }
        }

        public bool Remove(T item)
        {
            if (base.Remove(item))
            {
                TKey key = _indexFunc(item);
                T indexed;
                // The entry is removed only if it still points at this item, so removing A after B
                // has taken A's key leaves B indexed.
                if (_indexItems.TryGetValue(key, out indexed) && EqualityComparer<T>.Default.Equals(indexed, item))
                {
                    _indexItems.Remove(key);
                }
                return true;
            }
            return false;
        }

        public override void Set(IEnumerable<Config> items)
        {
            base.Set(items);
            _indexItems.Clear();
            foreach (T item in this)
            {
                IndexItem(item);
            }
        }

        #endregion

        public T this[TKey key]
        {
            // An unknown key throws the dictionary's KeyNotFoundException.
            get { return _indexItems[key]; }
            set
            {
                // The setter ignores unknown keys without error and replaces only the index entry,
                // not the item in the underlying collection, then raises an "Item[]" change.
                if (!_indexItems.ContainsKey(key))
                {
                    return;
                }
                _indexItems[key] = value;
                OnPropertyChanged("Item[]");
            }
        }
    }
}
