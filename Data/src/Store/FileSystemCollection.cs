using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Data.Files;
using Data.Models;
using Utils.Collections;
using Utils.Search;

namespace Data.Store
{
    /// <summary>
    /// All <see cref="FileSystem"/> objects loaded by the UFED.
    /// </summary>
    public class FileSystemCollection : ObservableList<FileSystem>
    {
        internal FileSystemCollection(DataStore owner)
        {
            DataStore = owner;
        }

        /// <summary>
        /// Keeps each item's DataStore pointing at the store that holds it. Owners are set before
        /// the base call raises the event, so listeners already see the new owner on added items.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Reset DataStore on existing items
            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (FileSystem fs in e.OldItems)
                {
                    // Clears only an owner that is still this store, so an item already added to
                    // another store keeps that owner.
                    if (fs.DataStore == DataStore)
                    {
                        fs.DataStore = null;
                    }
                }
            }

            // Setup new items.
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (FileSystem fs in e.NewItems)
                {
                    fs.DataStore = DataStore;
                }
            }

            base.OnCollectionChanged(e);
        }

        /// <summary>
        /// Gets the items with the given name.
        /// </summary>
        /// <param name="name">The name to find.</param>
        /// <returns>All items with this name.</returns>
        public IEnumerable<FileSystem> GetByName(string name)
        {
            // Names are compared with case-sensitive equality. The query is lazy and runs again on
            // each enumeration.
            return this.Where(x => x.Name == name);
        }

        /// <summary>
        /// Gets the first item with the given name.
        /// </summary>
        /// <param name="name">The name to find.</param>
        /// <returns>The first matching item.</returns>
        public FileSystem GetFirst(string name)
        {
            // Returns null when nothing matches.
            return this.FirstOrDefault(x => x.Name == name);
        }

        /// <summary>
        /// Gets the first item with the given name.
        /// </summary>
        /// <param name="name">The name to find.</param>
        /// <param name="fs">The first filesystem matching the name, or <b>null</b> if no matches are found.</param>
        /// <returns><b>true</b> if a matching filesystem was found.</returns>
        public bool TryGetByName(string name, out FileSystem fs)
        {
            fs = this.FirstOrDefault(x => x.Name == name);
            return fs != null;
        }

        /// <summary>
        /// Overload to get by name.
        /// </summary>
        /// <param name="name">Name of files system to obtain.</param>
        /// <returns>Filesystem by the given name.</returns>
        public FileSystem this[string name]
        {
            // Unlike GetFirst, this throws InvalidOperationException when no item has this name.
            get { return this.First(x => x.Name == name); }
        }

        /// <summary>
        /// Search all nodes in all files systems for a given search term.
        /// </summary>
        /// <param name="searchTerm">The term to search for.</param>
        /// <returns><see cref="SearchResult"/> objects in results.</returns>
        public IEnumerable<SearchResult> Search(SearchTerm searchTerm)
        {
            // A null term or a blank search string yields an empty sequence. Nothing runs until
            // the result is enumerated.
            if (searchTerm != null && !string.IsNullOrWhiteSpace(searchTerm.SearchString))
            {
                foreach (FileSystem fs in this)
                {
                    foreach (Node node in fs.GetAllNodes())
                    {
                        // Metadata matches come first, then matches on the node itself. A node
                        // yields one result only if either produced a match.
                        List<SearchMatch> matches = node.MetaData.Search(searchTerm).ToList();
                        matches.AddRange(node.SearchMatch(searchTerm));

                        if (matches.Count > 0)
                        {
                            yield return new SearchResult(node, searchTerm) { Matches = matches };
                        }
                    }
                }
            }
        }

        public override string ToString()
        {
            string[] items = this.Select(x => String.Format("\"{0}\"", x.Name)).ToArray();

            // Doubled braces print literal braces, so names a and b give: FileSystemCollection
            // {"a", "b"}
            return String.Format("FileSystemCollection {{{0}}}", String.Join(", ", items));
        }

        #region Overrides to stop inserting empty objects
        public override void Insert(int index, FileSystem item)
        {
            // A null item is dropped without an exception and without a change event.
            if (item != null)
                base.Insert(index, item);
        }

        public override void InsertRange(int index, IEnumerable<FileSystem> collection)
        {
            //We should be doing it by optimized implementation, but since this method
            //is for python's list.extend we can aslo allow for Enumerables.
            var validCollection = collection.Where(f => f != null).ToList();
            // Nulls are filtered out, and nothing is inserted when none remain. A null collection
            // throws ArgumentNullException from Where.
            if (validCollection.Any())
                base.InsertRange(index, validCollection);
        }
        #endregion



        /// <summary>
        /// Get the data store for which this collection is defined.
        /// </summary>
        public DataStore DataStore { get; private set; }

        /// <summary>
        /// This method is called from python to get the string representation of a FileSystemCollection in repr() calls.
        /// </summary>
        public String __repr__()
        {
            return this.ToString();
        }
    }
}
