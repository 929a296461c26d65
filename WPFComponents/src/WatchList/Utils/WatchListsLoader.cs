/*
 * Converts watch lists between the stored WatchListItem form and WatchListViewModel. Loading reads
 * all stored items and rebuilds one view model per item, restoring entries, booleans, dates and
 * checked view tags. Saving flattens a view model back into an item whose booleans and dates are
 * strings and whose selected tags form one comma-joined string. The two directions mirror each
 * other: the tag string written by GetTransactionItem is split on commas when read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Services.WatchLists;
using Utils.Types;
using WPFComponents.WatchList.ViewModels;

namespace WPFComponents.WatchList.Utils
{
    public class WatchListsLoader
    {
        /// <summary>
        /// An iterator, so the database read runs only when the caller starts enumerating, and each
        /// new enumeration reads again.
        /// </summary>
        public static IEnumerable<WatchListViewModel> LoadWatchLists()
        {
            var lists = WatchListsService.LoadFromDb();
            
            foreach(var list in lists)
            {
                var wl = GetWatchListFromDbItem(list);

                if(wl != null)
                {
                    yield return wl;
                }
            }
        }

        public static WatchListItem GetTransactionItem(WatchListViewModel watchList)
        {
            List<string> tags = new List<string>();
            foreach(var v in watchList.SelectedViewsTree)
            {
                var ts = TreeDataTypeNodeVM.GetSelectedTagsWithinTree(v);
                if(ts.Count() > 0)
                {
                    tags.AddRange(ts);
                }
            }

            // Joins the checked tags with commas, so ["a","b","c"] becomes "a,b,c"; no tags give
            // an empty string.
            var selected = tags.Count() > 0 ? tags.Aggregate((a, b) => a + "," + b) : "";
            
            // Each save gets a fresh record Id, and so does every entry below, while the list's
            // own identity travels in WatchListGuid. Booleans are stored through ToString, as
            // "True" or "False".
            var item = new WatchListItem()
            {
                Id = Guid.NewGuid(),
                WatchListGuid = watchList.Id,
                Name = watchList.Name,
                CreationDate = watchList.CreationDate.Value.ToString(),
                ModifiedDate = watchList.ModificationDate.Value.ToString(),
                SelectedViewTags = selected,
                IsLoadedAutomatic = watchList.IsLoadAutomatic.ToString(),
                SelectedToRun = watchList.SelectedToRun.ToString(),
                Description = watchList.Description,
                Entries = new List<WatchListItemEntry>()
            };

            foreach(var entry in watchList.Entries)
            {
                item.Entries.Add(new WatchListItemEntry()
                {
                    Id = Guid.NewGuid(),
                    WatchListGuid = watchList.Id,
                    EntryValue = entry.EntryValue,
                    FindWholeWordOnly = entry.FindWholeWordOnly.ToString(),
                    MatchCase = entry.MatchCase.ToString(),
                    ColorString = entry.MatchColor.ColorToHexString()
                }
                );
            }

            return item;
        }

        private static WatchListViewModel GetWatchListFromDbItem(WatchListItem dbItem)
        {
            var entries = new List<WatchListEntry>();

            foreach (var entity in dbItem.Entries)
            {
                bool findWholeWordOnly = false;
                // bool.TryParse ignores case and leaves false for anything it cannot parse, so a
                // damaged field reads as false instead of throwing.
                bool.TryParse(entity.FindWholeWordOnly, out findWholeWordOnly);

                bool matchCase = false;
                bool.TryParse(entity.MatchCase, out matchCase);

                var watchListEntry = new WatchListEntry(entity.EntryValue, entity.ColorString.HexStringToColor(), matchCase, findWholeWordOnly);
                entries.Add(watchListEntry);
            }
            
            bool isLoadedAutomatic = false;
            bool.TryParse(dbItem.IsLoadedAutomatic, out isLoadedAutomatic);

            bool selectedToRun = false;
            bool.TryParse(dbItem.SelectedToRun, out selectedToRun);

            DateTimeOffset creationDate;
            // A date that cannot be parsed leaves DateTimeOffset.MinValue.
            DateTimeOffset.TryParse(dbItem.CreationDate, out creationDate);

            DateTimeOffset modificationDate;
            DateTimeOffset.TryParse(dbItem.ModifiedDate, out modificationDate);

            // Builds a fresh view-type tree, then checks the nodes whose tags appear in the stored
            // comma-separated list.
            var treeList = TreeDataTypeNodeVM.CreateNewWatchListTypeTree();

            var tags = dbItem.SelectedViewTags.Split(',');
            if(tags.Count() > 0)
            {
                foreach (var v in treeList)
                {
                    v.SetTagsChecked(tags);
                }
            }

            var wlVm = new WatchListViewModel(true)
            {
                CreationDate = new TimeStamp(creationDate),
                IsLoadAutomatic = isLoadedAutomatic,
                Id = dbItem.WatchListGuid,
                ModificationDate = new TimeStamp(modificationDate),
                SelectedToRun = selectedToRun,
                SelectedViewsTree = treeList,
                Name = dbItem.Name,
                Description = dbItem.Description
            };

            foreach (var e in entries)
            {
                wlVm.Entries.Add(e);
            }

            // The first entry becomes the selected one, or null when the list has no entries.
            wlVm.SelectedEntry = entries.FirstOrDefault();
            wlVm.ResetFlags();

            return wlVm;
        }
    }
}
