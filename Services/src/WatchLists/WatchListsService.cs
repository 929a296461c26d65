/*
 * Static facade over watch list storage. A list's header lives in the watchlists table through
 * WatchListsContext, and its entries live in the wlentries table through EntriesContext; the two
 * are tied by WatchListGuid. Save, SaveAll, Delete and DeleteAll each run one transaction per
 * table, headers first, and report any exception by returning false. The load methods read
 * headers, then attach entries to them. A lazily built ObservableCollection of descriptors, each
 * holding a Guid and a display name cut to 30 characters, mirrors the stored lists. It is updated
 * after successful saves and single deletes, and its changes are re-raised through a static event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Services.WatchLists
{
    public class WatchListsService
    {
        #region Enums

        /// <summary>
        /// Selects which branch of UpdateDescriptors edits the descriptor collection.
        /// </summary>
        private enum UpdateReason
        {
            Delete,
            Save,
            SaveAll,
        }

        #endregion

        #region Notification

        /// <summary>
        /// Event to notify of that  the descriptor collection changed.
        /// </summary>
        public static event System.EventHandler DescriptorsCollectionChangedEvent;

        /// <summary>
        /// Forwards every CollectionChanged from the descriptor collection, with the collection as
        /// sender and the change details passed as EventArgs.
        /// </summary>
        private static void DescriptorsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (WatchListsService.DescriptorsCollectionChangedEvent != null)
            {
                WatchListsService.DescriptorsCollectionChangedEvent(sender, e);
            }
        }
        #endregion Notification

        #region Private members

        /// <summary>
        /// private members
        /// </summary>
        private static ObservableCollection<WatchListDescriptor> _descriptors;

        #endregion

        #region API

        /// <summary>
        /// Descriptors collection
        /// </summary>
        public static ObservableCollection<WatchListDescriptor> Descriptors
        {
            get
            {
                // The first read creates the collection, subscribes the forwarder, then loads
                // headers from the database, so that first read does database I/O and raises one
                // Add event per stored list.
                if (_descriptors == null)
                {
                    _descriptors = new ObservableCollection<WatchListDescriptor>();
                    _descriptors.CollectionChanged += DescriptorsCollectionChanged;
                    FillDescriptors();
                }

                return _descriptors;
            }
        }

        /// <summary>
        /// Updates the descriptors collection according the specified operation.
        /// </summary>
        private static void UpdateDescriptors(IEnumerable<WatchListItem> lists, UpdateReason reason)
        {
            switch (reason)
            {
                case UpdateReason.Save:
                    // Save and Delete read only the first list passed; an empty sequence makes
                    // Save return without changes.
                    var listToSave = lists.FirstOrDefault();
                    if (listToSave == null) return;
                    // Descriptors match on WatchListGuid, not Id. An existing descriptor is
                    // renamed in place, which raises no CollectionChanged; only a new one triggers
                    // an Add.
                    var watchListSaved = Descriptors.FirstOrDefault(d => d.Id == listToSave.WatchListGuid);
                    // Names longer than 30 characters become their first 30 plus " ...": a
                    // 35-character name shows as 34 characters, and a name of exactly 30 is kept
                    // as it is.
                    if (watchListSaved == null)
                        Descriptors.Add(new WatchListDescriptor
                                            {
                                                Id = listToSave.WatchListGuid, Name = listToSave.Name.Length > 30 ? String.Format("{0} ...", listToSave.Name.Substring(0, 30)) : listToSave.Name
                                            });
                    else
                        watchListSaved.Name = listToSave.Name.Length > 30 ? String.Format("{0} ...", listToSave.Name.Substring(0, 30)) : listToSave.Name;
                    
                    break;

                case UpdateReason.Delete:
                    var listToDelete = lists.FirstOrDefault();
                    if (listToDelete != null)
                    {
                        // Only the first descriptor with that Guid is found and removed, and
                        // RemoveAt raises a single Remove notification.
                        if (Descriptors.Count(d => d.Id == listToDelete.WatchListGuid) > 0)
                        {
                            var removeIndex = Descriptors
                                .Select((item, index) => new { item, index })
                                .First(i => i.item.Id == listToDelete.WatchListGuid)
                                .index;
                            Descriptors.RemoveAt(removeIndex);
                        }
                    }

                    break;

                case UpdateReason.SaveAll:
                    // Clear raises one Reset, then each list raises its own Add, so listeners see
                    // the collection rebuilt from scratch.
                    Descriptors.Clear();
                    foreach (var w in lists)
                        Descriptors.Add(new WatchListDescriptor { Id = w.WatchListGuid, Name = w.Name.Length > 30 ? String.Format("{0} ...", w.Name.Substring(0, 30)) : w.Name});

                    break;
            }
        }

        /// <summary>
        /// Saves watch lists to db. 
        /// </summary>
        /// <param name="watchLists">watch lists to save</param>
        public static bool SaveAll(List<WatchListItem> watchLists)
        {
            try
            {
                using (var context = new WatchListsContext())
                {
                    using (var transaction = context.GetTransaction())
                    {
                        // Inside one transaction, every header id is deleted before the new rows
                        // are written, so after the commit the table holds exactly the lists
                        // passed in.
                        transaction.Delete<WatchListItem>(new Queries.GetAllWatchLists());
                        transaction.Write(watchLists);
                        transaction.Commit();
                    }
                }

                using (var contextEntry = new EntriesContext())
                {
                    using (var transaction = contextEntry.GetTransaction())
                    {
                        transaction.Delete<WatchListItemEntry>(new Queries.GetAllEntries());
                        // Entries of all lists are flattened into one write, so every list needs a
                        // non-null Entries. The headers above are already committed, so an
                        // exception here returns false with the headers replaced.
                        transaction.Write(watchLists.SelectMany(w=>w.Entries));
                        transaction.Commit();
                    }
                }

                // The descriptors are rebuilt only after both tables have committed.
                UpdateDescriptors(watchLists, UpdateReason.SaveAll);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception ends here with false, and the descriptors stay untouched.
                return false;
            }
        }

        /// <summary>
        /// method for saving watch list
        /// </summary>
        /// <param name="watchList">watch list to save</param>
        public static bool Save(WatchListItem watchList)
        {
            try
            {
                using (var context = new WatchListsContext())
                {
                    using (var transaction = context.GetTransaction())
                    {
                        // Old header rows are removed by WatchListGuid through KeyToFind, not by
                        // Id, so re-saving a list that has a new Id still replaces its previous
                        // row.
                        transaction.Delete<WatchListItem>(new Queries.GetWatchList(watchList.WatchListGuid));
                        transaction.Write(watchList);
                        transaction.Commit();
                    }
                }

                using (var contextEntry = new EntriesContext())
                {
                    using (var transaction = contextEntry.GetTransaction())
                    {
                        // The list's whole entry set is deleted by Guid and then rewritten, so
                        // entries missing from watchList.Entries disappear.
                        transaction.Delete<WatchListItemEntry>(new Queries.GetWatchListEntries(watchList.WatchListGuid));
                        transaction.Write(watchList.Entries);
                        transaction.Commit();
                    }
                }

                var singleWatchListCollection = new List<WatchListItem> { watchList };
                // The Save branch either adds a descriptor for this Guid or renames the existing
                // one.
                UpdateDescriptors(singleWatchListCollection, UpdateReason.Save);
                return true;
            }

            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Get watch list from db by guid.
        /// </summary>
        /// <param name="watchListGuid">watch lists guid</param>
        public static WatchListItem LoadByGuid(Guid watchListGuid)
        {
            // Nothing is caught here, so database errors propagate to the caller; null is returned
            // when no header matches the Guid.
            WatchListItem item;
            using (var context = new WatchListsContext())
            {
                item = context.GetWatchList(watchListGuid).FirstOrDefault();
            }

            if (item == null)
                return null;

            using (var entriesContext = new EntriesContext())
            {
                item.Entries = new List<WatchListItemEntry>();
                // Entries come from EntriesContext.GetEntries, so entries stored with an empty
                // value are not loaded.
                item.Entries.AddRange(entriesContext.GetEntries(watchListGuid));
            }

            return item;
        }

        /// <summary>
        /// Delete watch list by guid.
        /// </summary>
        /// <param name="watchListGuid">watch lists guid</param>
        public static bool Delete(Guid watchListGuid)
        {
            try
            {
                using (var context = new WatchListsContext())
                {
                    using (var transaction = context.GetTransaction())
                    {
                        // The header is deleted first and committed on its own; the entries follow
                        // in a separate transaction.
                        transaction.Delete<WatchListItem>(new Queries.GetWatchList(watchListGuid));
                        transaction.Commit();
                    }
                }

                using (var contextEntry = new EntriesContext())
                {
                    using (var transaction = contextEntry.GetTransaction())
                    {
                        transaction.Delete<WatchListItemEntry>(new Queries.GetWatchListEntries(watchListGuid));
                        transaction.Commit();
                    }
                }

                var singleWatchListCollection = new List<WatchListItem>();
                // Only WatchListGuid needs setting, since the Delete branch matches on that field
                // alone.
                singleWatchListCollection.Add(new WatchListItem { WatchListGuid = watchListGuid});
                UpdateDescriptors(singleWatchListCollection, UpdateReason.Delete);
                return true;
            }

            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes all entries in watchlist db 
        /// </summary>
        public static bool DeleteAll()
        {
            // Both tables are emptied, header table first. Unlike SaveAll and Delete, no
            // descriptor update follows.
            try
            {
                using (var context = new WatchListsContext())
                {
                    using (var transaction = context.GetTransaction())
                    {
                        transaction.Delete<WatchListItem>(new Queries.GetAllWatchLists());
                        transaction.Commit();
                    }
                }

                using(var entrycontext = new EntriesContext())
                {
                    using (var transaction = entrycontext.GetTransaction())
                    {
                        transaction.Delete<WatchListItemEntry>(new Queries.GetAllEntries());
                        transaction.Commit();
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }

        }

        /// <summary>
        /// method for loading watch lists
        /// </summary>
        public static IEnumerable<WatchListItem> LoadFromDb()
        {        
            // Headers are read through one context, then all entries through another, one
            // GetEntries query per list.
            List<WatchListItem> items = new List<WatchListItem>();
            using (var context = new WatchListsContext())
            {
                items.AddRange(context.GetAllWatchLists());
            }

            using (var entriesContext = new EntriesContext())
            {
                foreach (var item in items)
                {
                    item.Entries = new List<WatchListItemEntry>();
                    item.Entries.AddRange(entriesContext.GetEntries(item.WatchListGuid));
                }
            }

            // Reading Descriptors may first fill it from the database. The rebuild only runs if
            // the collection is still empty while lists were loaded, so a collection that already
            // has items is not resynchronized here.
            if (Descriptors.Count() == 0 && items.Count() > 0)
                UpdateDescriptors(items, UpdateReason.SaveAll);
            
            return items;
        }

        #endregion

        #region Method(s)

        /// <summary>
        /// Called by the Descriptors getter right after _descriptors is assigned, so it writes to
        /// the field directly. It loads headers only, and each Add raises the forwarded event.
        /// </summary>
        private static void FillDescriptors()
        {
            List<WatchListItem> items = new List<WatchListItem>();
            using (var context = new WatchListsContext())
            {
                items.AddRange(context.GetAllWatchLists());
            }

            foreach (var w in items)
                _descriptors.Add(new WatchListDescriptor() { Id = w.WatchListGuid, Name = w.Name.Length > 30 ? String.Format("{0} ...", w.Name.Substring(0, 30)) : w.Name});
        }

        #endregion
    }
}
