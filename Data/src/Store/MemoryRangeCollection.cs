using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Data.Memory;
using Utils.Collections;

namespace Data.Store
{
    /// <summary>
    /// Bidirectional memory range collection. Allows indexing by file handle and name.
    /// </summary>
    public class MemoryRangeCollection : ObservableList<MemoryNode>
    {
        internal MemoryRangeCollection(DataStore owner)
        {
            DataStore = owner;

            // Ownership is kept by a handler on this collection's own event. Because it is
            // subscribed in the constructor, it runs before any handlers attached later.
            CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Reset DataStore on existing items
            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (MemoryRange range in e.OldItems)
                {
                    // Clears only an owner that is still this store, so a range already taken by
                    // another store keeps that owner.
                    if (range.DataStore == DataStore)
                    {
                        range.DataStore = null;
                    }
                }
            }

            // Setup new items.
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (MemoryRange range in e.NewItems)
                {
                    range.DataStore = DataStore;
                }
            }
        }

        /// <summary>
        /// Get the range matching the given name.
        /// </summary>
        /// <param name="name">The name to lookup.</param>
        /// <returns>All matching ranges.</returns>
        public MemoryNode[] GetByName(string name)
        {
            // Ignores case and matches child nodes as well as top-level ranges.
            return All.Where(x => String.Compare(x.Name, name, true) == 0).ToArray();
        }

        /// <summary>
        /// Reference memory ranges by their names.
        /// </summary>
        /// <param name="name">Name of range to obtain.</param>
        /// <returns>Memory range with the given name.</returns>
        /// <exception cref="Exception">Raised if <paramref name="name"/> could not be found.</exception>
        public MemoryNode this[string name]
        {
            get { return TryGetByName(name); }
        }

        /// <summary>
        /// Throws rather than returning null when no node has this exact name. The comparison is
        /// case-sensitive, unlike GetByName.
        /// </summary>
        public MemoryNode TryGetByName(string name)
        {
            var byname = All.FirstOrDefault(x => x.Name == name);
            if (byname == null)
                throw new Exception(string.Format("No range called {0} found.", name));
            return byname;
        }

        /// <summary>
        /// Each top-level item is followed by all its descendants before the next one. A null
        /// top-level item is still yielded, but its children are not walked.
        /// </summary>
        public IEnumerable<MemoryNode> All
        {
            get
            {
                foreach (var item in this)
                {
                    yield return item;

                    if (item != null)
                    {
                        foreach (var childNode in item.Children.GetAllNodes())
                        {
                            yield return childNode;
                        }
                    }
                }
            }
        }

        public override string ToString()
        {
            // The count includes child nodes, so one range with two children reports 3 items. All
            // is walked twice, once for the count and once for the names.
            long count = All.Count();
            return String.Format("MemoryRangeCollection ({0} {1}) [{2}]",
                count, (count == 1) ? "item" : "items", String.Join(", ", All.Select(x => String.Format("'{0}'", x.Name)).ToArray()));
        }

        /// <summary>
        /// This method is called from python to get the string representation of a MemoryRangeCollection in repr() calls.
        /// </summary>
        public String __repr__()
        {
            return this.ToString();
        }

        /// <summary>
        /// Get the data store for which this collection is defined.
        /// </summary>
        public DataStore DataStore { get; private set; }
    }
}
