/*
 * Adds a dictionary to a configlet collection that maps a key, computed by a caller-supplied
 * function, to the list of items sharing that key. Add, AddRange, Remove, Clear and Set keep the
 * groups in step with the stored items. An item is grouped by the key it has when it is indexed,
 * and reading a group for an unknown key stores and returns an empty list.
 */
using System;
using System.Collections.Generic;

namespace Services.Configuration
{
    public class GroupingConfigletCollection<TItem, TKey> : ConfigletCollection<TItem> where TItem : IConfiglet, new()
    {
        #region Private

        private Func<TItem, TKey> _groupingKey;
        private readonly Dictionary<TKey, List<TItem>> _indexItems = new Dictionary<TKey, List<TItem>>(); 

        #endregion
        
        #region Constructors

        public GroupingConfigletCollection(ConfigurationSection section, Func<TItem, TKey> groupingKey) : base(section)
        {
            _groupingKey = groupingKey;
        }

        #endregion

        #region Public method

        /// <summary>
        /// Add, AddRange, Remove and Clear hide the base methods rather than override them, so
        /// calls made through a ConfigletCollection reference skip the grouping index.
        /// </summary>
        public void Add(TItem item)
        {
            base.Add(item);
            IndexItem(item);
        }

        private void IndexItem(TItem item)
        {
            GetGroup(item).Add(item);
        }

        private List<TItem> GetGroup(TItem item)
        {
            return GetGroup(_groupingKey(item));
        }

        private List<TItem> GetGroup(TKey key)
        {
            List<TItem> value;
            if (_indexItems.TryGetValue(key, out value))
            {
                return value;
            }
            // A missing key gets a new empty list that is stored at once, so both indexing and the
            // key indexer leave an entry behind.
            _indexItems[key] = value = new List<TItem>();
            return value;
        }

        public void AddRange(IEnumerable<TItem> items)
        {
            base.AddRange(items);
            foreach (var item in items)
            {
                IndexItem(item);
            }
        }

        public void Clear()
        {
            base.Clear();
            _indexItems.Clear();
        }

        public bool Remove(TItem item)
        {
            if (base.Remove(item))
            {
                UnIndexItem(item);
                return true;
            }
            return false;
        }

        private void UnIndexItem(TItem item)
        {
            TKey key = _groupingKey(item);
            List<TItem> group = GetGroup(key);
            group.Remove(item);
            // Empty groups are dropped, so removing the last item whose key is "A" removes "A"
            // from the index entirely.
            if (group.Count == 0)
            {
                _indexItems.Remove(key);
            }
        }

        public override void Set(IEnumerable<Config> items)
        {
            base.Set(items);
            // The base Set replaced every item, so the index is rebuilt from the new ones.
            _indexItems.Clear();
            foreach (TItem item in this)
            {
                IndexItem(item);
            }
        }

        #endregion

        public bool RemoveGroup(TKey key)
        {
            List<TItem> configlets;
            if (_indexItems.TryGetValue(key, out configlets))
            {
                foreach (TItem configlet in configlets)
                {
                    // base.Remove changes only the underlying collection, not this group list, so
                    // the loop can iterate the group directly before the whole key is dropped.
                    base.Remove(configlet);
                }
                _indexItems.Remove(key);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the live group list, and an unknown key adds an empty group as a side effect.
        /// </summary>
        public IEnumerable<TItem> this[TKey key] { get { return GetGroup(key); } }
    }
}
