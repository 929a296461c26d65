/*
 * Serves a virtualizing list view with pages of items drawn from a source list, applying an
 * optional filter, sort and one level of grouping. Data flows from _sourceList through FilterList
 * and SortList into _localList, which is what pages are read from. Grouping rebuilds _localList as
 * each group header followed by its items and fills _internalGroupIndexs, a map from visible rows
 * to _localList positions; FetchCount, FetchRange and IndexOf go through that map while the
 * Grouped flag is set. The flags record which transforms are active and decide what Filter and Add
 * redo. Most changes that reshape the view raise NeedsRefresh, while page loads and cleanups raise
 * ItemAddedToPage and ItemRemovedFromPage for items of type T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WPFComponents.Utils.MVVM;
using System.ComponentModel;
using Data;
using Services;
namespace WPFComponents.DataVirtualization
{
    public class BaseItemsProvider<T> : BaseViewModel, IItemsProvider, IDisposable
        where T : class
    {
        /// <summary>
        /// The given list is stored by reference, not copied, so Add, Remove and Clear change the
        /// caller's list as well.
        /// </summary>
        public BaseItemsProvider(IList<object> items, CompareItemsHandler sortHandler = null, Predicate<object> filterFunc = null, GroupHandler groupHandler = null)
        {
            _customSort = sortHandler;
            _filter = filterFunc;
            // Both fields start as the same list; FilterList and SortList later return new lists,
            // after which _localList stops sharing _sourceList.
            _sourceList = _localList = items;
            _internalGroupIndexs = new List<int>();
            GroupHandler = groupHandler;
        }

        public bool GroupsOpenByDefault { get; set; }

        public Predicate<object> FilterFunc
        {
            get { return _filter; }
            set
            {
                // Only a real change raises the notification, unlike SortHandler and GroupHandler,
                // which notify on every assignment.
                if (_filter != value)
                {
                    _filter = value;
                    OnPropertyChanged("FilterFunc");
                }
            }
        }

        public CompareItemsHandler SortHandler
        {
            get { return _customSort; }
            set
            {
                _customSort = value;
                OnPropertyChanged("SortHandler");
            }
        }

        public GroupHandler GroupHandler
        {
            get { return _groupHandler; }
            set
            {
                _groupHandler = value;
                OnPropertyChanged("GroupHandler");
            }
        }

        public bool IsLoading { get; protected set; }

        public bool CanGroup
        {
            get { return GroupHandler != null; }

        }

        public bool CanSort
        {
            get
            {
                return SortHandler != null;
            }
        }

        public bool CanFilter
        {
            get
            {
                return FilterFunc != null;
            }
        }

        public bool IsSorted
        {
            get { return CheckFlag(ItemsProviderFlags.Sorted); }
        }

        public bool IsGrouped
        {
            get { return CheckFlag(ItemsProviderFlags.Grouped); }
        }

        public bool IsFiltred
        {
            get { return CheckFlag(ItemsProviderFlags.Filtered); }
        }

        public Func<object, object> AddItemCallback { get; set; }

        public event Action NeedsRefresh;
        /// <summary>
        /// Occurs when a item added successfuly and appears in the grid.
        /// </summary>
        public event Action<T> ItemAddedToPage;
        public event Action<T> ItemRemovedFromPage;

        /// <summary>
        /// Every item the provider holds, including ones the filter hides; new items are appended
        /// here.
        /// </summary>
        private IList<object> _sourceList;
        /// <summary>
        /// The current view: filtered and sorted items, or, when grouped, each GroupItem header
        /// followed by its items.
        /// </summary>
        protected IList<object> _localList;
        protected IList<SortDescription> _sortCollection;
        protected IList<GroupItemDescription> _groupCollection;
        /// <summary>
        /// Top-level groups in display order; LoadGroupData and IndexGroup walk this list in the
        /// same order, so both stay aligned.
        /// </summary>
        private List<GroupItem> _groupItems = new List<GroupItem>();
        /// <summary>
        /// Keyed by group description name and group key, so regrouping reuses the same GroupItem
        /// objects and keeps their open state and event subscription.
        /// </summary>
        private Dictionary<Tuple<string, object>, GroupItem> _groups = new Dictionary<Tuple<string, object>, GroupItem>();
        /// <summary>
        /// Entry i is the _localList position of visible row i; rows inside closed groups have no
        /// entry.
        /// </summary>
        private List<int> _internalGroupIndexs;
        private CompareItemsHandler _customSort;
        private Predicate<object> _filter;
        private ItemsProviderFlags _flags;
        private GroupHandler _groupHandler;


        [Flags]
        enum ItemsProviderFlags
        {
            Sorted = 0x1,
            Filtered = 0x2,
            Grouped = 0x4
        }

        /// <summary>
        /// Counts the source list, so filtered-out items are included.
        /// </summary>
        public int TotalCount
        {
            get
            {
                return _sourceList.Count();
            }
        }

        /// <summary>
        /// When grouped, only headers and the items of open groups count as rows.
        /// </summary>
        public int FetchCount()
        {
            if (CheckFlag(ItemsProviderFlags.Grouped))
            {
                return _internalGroupIndexs.Count;
            }
            return _localList.Count;
        }

        /// <summary>
        /// Counts items in _localList regardless of group open state, so items in closed groups are
        /// included, unlike FetchCount.
        /// </summary>
        public int FetchCountWithoutGroups()
        {
            return _localList.Count(o => !(o is GroupItem));
        }

        /// <summary>
        /// Indexes past the end are clipped, so a range beyond the last row returns fewer items or
        /// an empty list.
        /// </summary>
        public IList<object> FetchRange(int startIndex, int count)
        {
            IsLoading = true;
            List<object> result = new List<object>();
            object o;
            
            if (CheckFlag(ItemsProviderFlags.Grouped))
            {
                for (int i = startIndex; i < startIndex + count && i < _internalGroupIndexs.Count; i++)
                {
                    // Translates the visible row into its _localList position, skipping over
                    // closed groups' items.
                    o = _localList[_internalGroupIndexs[i]];
                    result.Add(o);

                    // Group headers are returned as rows but raise no ItemAddedToPage; only items
                    // of type T do.
                    var item = o as T;
                    if (item != null)
                    {
                        ItemAdded(item);
                    }
                }
            }
            else
            {
                for (int i = startIndex; i < startIndex + count && i < _localList.Count; i++)
                {
                    o = _localList[i];
                    result.Add(o);

                    var item = o as T;
                    if (item != null)
                    {
                        ItemAdded(item);
                    }
                }
            }
            IsLoading = false;

            return result;
        }

        /// <summary>
        /// The counterpart of FetchRange: pages dropped by the view raise ItemRemovedFromPage for
        /// each T they held.
        /// </summary>
        public void CleanPage(IList<object> items)
        {
            T data;
            foreach (var obj in items)
            {
                data = obj as T;
                if (data!=null)
                {
                    ItemRemoved(data);
                }
            }
        }
        /// <summary>
        /// Returns the index of item.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int IndexOf(object item)
        {
            var result = _localList.IndexOf(item);
            // An item inside a closed group has a _localList position but no visible row, so the
            // second lookup returns -1 for it.
            if (CheckFlag(ItemsProviderFlags.Grouped) && result > -1)
            {
                result = _internalGroupIndexs.IndexOf(result);
            }
            return result;
        }

        /// <summary>
        /// A null groupCollection throws on Count; an empty one turns grouping off and rebuilds the
        /// flat view from the filtered, sorted source.
        /// </summary>
        public void Group(IList<GroupItemDescription> groupCollection, IList<SortDescription> sortCollection = null)
        {
            _groupCollection = groupCollection;
            _sortCollection = sortCollection;

            // The flag is set before ReGroup, so GroupData treats _localList as possibly holding
            // old headers and strips them.
            SetFlag(ItemsProviderFlags.Grouped, _groupCollection.Count > 0);

            if (CheckFlag(ItemsProviderFlags.Grouped))
            {
                ReGroup();
                
            }
            else
            {
                _localList = FilterList(_sourceList);
                _localList = SortList(_localList);
                _internalGroupIndexs.Clear();  

            }
            RaiseRefreshEvent();
        }

        /// <summary>
        /// Groups item by GroupCollection.
        /// </summary>
        private void ReGroup()
        {
            if (!CanGroup)
            {
                throw new ArgumentException("You must provide a 'Grouphandler' to be able to group items.");
            }

            // GroupData builds the groups from the current _localList, so filtering must have
            // happened first.
            GroupData();
            // A fresh list replaces _localList, so a list shared with _sourceList is left
            // untouched.
            _localList = new List<object>();
            foreach (var g in _groupItems)
            {
                LoadGroupData(g);
            }
            RefreshGroupIndexes();


        }

        /// <summary>
        /// Unlike Filter and Group, this raises no NeedsRefresh, so the caller must reload the view
        /// itself.
        /// </summary>
        public void Sort(IList<SortDescription> sortCollection)
        {
            if (!CanSort)
            {
                throw new ArgumentException("To be able to sort you must provide 'SortHandler'");
            }
            _sortCollection = sortCollection;

            // When grouped, the Sorted flag is set only inside SortList, once some group has items
            // and the collection is non-empty.
            if (CheckFlag(ItemsProviderFlags.Grouped))
            {
                SortGroups();
            }
            else
            {
                SetFlag(ItemsProviderFlags.Sorted, sortCollection.Count > 0);
                _localList = SortList(_localList);
            }

        }

        /// <summary>
        /// Numbers the items; plain items carry no index, the model and file providers override it.
        /// </summary>
        public virtual void SetIndexes()
        {
        }

        public void Filter()
        {
            if (!CanFilter)
            {
                throw new ArgumentException("To be able to filter you must provide 'FilterFunc'");
            }
          
            // Filtering always starts again from the full source, so items hidden by an earlier
            // filter can reappear.
            _localList = FilterList(_sourceList);

            // Regrouping builds groups in key order from the filtered list, so an active sort must
            // be applied again afterwards.
            if (CheckFlag(ItemsProviderFlags.Grouped))
            {
                ReGroup();

                if (CheckFlag(ItemsProviderFlags.Sorted))
                {
                    SortGroups();
                }
            }
            else if (CheckFlag(ItemsProviderFlags.Sorted))
            {
                _localList = SortList(_localList);
            }

            RaiseRefreshEvent();
        }

        /// <summary>
        /// Finds the insertion position for newItem in _localList between minIndex and maxIndex,
        /// narrowing on the description at sortedFiledIndex and moving to the next description on
        /// ties.
        /// </summary>
        private int BinarySearch(int minIndex, int maxIndex, object newItem, int sortedFiledIndex)
        {
            SortDescrioptionItem[] descrioptionItems = new SortDescrioptionItem[sortedFiledIndex];
            int i;
            for (i = 0; i < sortedFiledIndex; i++)
            {
                descrioptionItems[i] = new SortDescrioptionItem(SortHandler,
                    _sortCollection[i].PropertyName,
                    _sortCollection[i].Direction);
            }

            while (true)
            {
                int[] compareResults = new int[sortedFiledIndex];
                // Written as min plus half the span, so minIndex + maxIndex is never computed and
                // cannot overflow.
                int middle = minIndex + (maxIndex - minIndex) / 2;
                compareResults[0] = descrioptionItems[0].Compare(newItem, _localList[middle]);
                switch (compareResults[0])
                {
                    // Example: three items, min 0, max 2, newItem greater than all: middle 1 gives
                    // 1, min becomes 2; middle 2 gives 1, min becomes 3, past max, so 3 is
                    // returned and the item goes last.
                    case -1:
                        maxIndex = middle - 1;
                        if (maxIndex < minIndex)
                        {
                            return minIndex;
                        }
                        break;
                    case 0:
                        if (_sortCollection.Count > sortedFiledIndex + 1)
                        {
                            return BinarySearch(minIndex, maxIndex, newItem, sortedFiledIndex + 1);
                        }
                        else
                        {
                            return middle;
                        }
                    case 1:
                        minIndex = middle + 1;
                        if (minIndex > maxIndex)
                        {
                            return minIndex;
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Each description with a direction reorders the whole top-level group list by Value, so
        /// when several have one, the last decides the final order.
        /// </summary>
        private void SortGroups()
        {
            foreach (var desc in _groupCollection)
            {
                if (desc.SortDirection.HasValue)
                {
                    if (desc.SortDirection.Value == ListSortDirection.Ascending)
                    {
                        _groupItems = _groupItems.OrderBy(g => g.Value).ToList();
                    }
                    else
                    {

                        _groupItems = _groupItems.OrderByDescending(g => g.Value).ToList();
                    }
                }
            }
            // Items are sorted inside each group before the view is rebuilt, so group order and
            // item order are both applied.
            _groupItems.ForEach(g =>

            {
                GroupItemsSort(g);
                return;
            });

            // The view is rebuilt from scratch as headers plus items, and the row map is rebuilt
            // to match.
            _localList.Clear();
            foreach (var g in _groupItems)
            {
                LoadGroupData(g);
            }

            RefreshGroupIndexes();

        }

        /// <summary>
        /// Subgroups are sorted before the group's own Items, which is replaced by the new list
        /// SortList returns.
        /// </summary>
        private void GroupItemsSort(GroupItem groupItem)
        {
            foreach (var g in groupItem.Groups)
            {
                GroupItemsSort(g);

            }
            groupItem.Items = SortList(groupItem.Items);
        }

        private IList<object> SortList(IList<object> list)
        {
            if (!CanSort)
            {
                return list;
            }
            // In these cases the input list itself comes back, not a copy, and the Sorted flag is
            // left as it was.
            if (list.Count == 0 || _sortCollection == null || _sortCollection.Count == 0)
            {
                return list;
            }

            IEnumerable<object> sortedList = list;
            SetFlag(ItemsProviderFlags.Sorted, _sortCollection.Count > 0);

            foreach (var desc in _sortCollection)
            {

                // Use MT orderby.
                var parallelList = sortedList as System.Linq.OrderedParallelQuery<object>;
                // The first description starts a parallel OrderBy; each later one is chained with
                // ThenBy, so earlier descriptions take priority and later ones only break ties.
                if (parallelList != null)
                {
                    sortedList = parallelList.ThenBy(item => item, new SortDescrioptionItem(SortHandler, desc.PropertyName, desc.Direction));
                }
                else
                {
                    sortedList = sortedList.AsParallel().OrderBy(item => item, new SortDescrioptionItem(SortHandler, desc.PropertyName, desc.Direction));
                }
            }
            // Materializing the ordered query keeps its order and yields a new list.
            return sortedList.ToList();
        }

        private IList<object> FilterList(IList<object> list)
        {
            if (!CanFilter)
            {
                return list;
            }

            List<object> filteredList = new List<object>();
            // The flag is cleared first and set again only if at least one item is excluded, so a
            // filter that keeps everything reports IsFiltred as false.
            SetFlag(ItemsProviderFlags.Filtered, false);

            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i];
                if (IsItemFiltered(item))
                {
                    SetFlag(ItemsProviderFlags.Filtered, true);
                }
                else
                {
                    filteredList.Add(item);
                }
            }
            return filteredList;
        }

        /// <summary>
        /// True means the item is hidden, meaning the predicate returned false; with no FilterFunc
        /// nothing is hidden.
        /// </summary>
        public bool IsItemFiltered(object item)
        {
            return FilterFunc != null && !FilterFunc.Invoke(item);
        }

        protected virtual void ItemAdded(T item)
        {
            if (ItemAddedToPage != null)
            {
                ItemAddedToPage(item);
            }
        }

        protected virtual void ItemRemoved(T item)
        {
            if (ItemRemovedFromPage != null)
            {
                ItemRemovedFromPage(item);
            }
        }

        private void RaiseRefreshEvent()
        {
            if (NeedsRefresh != null)
            {
                NeedsRefresh();
            }
        }
        
        #region Groups Helpers

        /// <summary>
        /// Example: A open with 2 items, B closed with 3, C open with 1 gives _localList
        /// [A,a1,a2,B,b1,b2,b3,C,c1] and the map [0,1,2,3,7,8], so FetchCount is 6.
        /// </summary>
        private void RefreshGroupIndexes()
        {
            _internalGroupIndexs.Clear();
            int realIndex = 0;
            foreach (var group in _groupItems)
            {
                realIndex = IndexGroup(group, realIndex);
            }
        }

        /// <summary>
        /// Returns the _localList position just after this group's block, which the next group
        /// starts from.
        /// </summary>
        private int IndexGroup(GroupItem groupItem, int startIndex)
        {
            int realIndex = startIndex;
            foreach (var group in groupItem.Groups)
            {
                realIndex = IndexGroup(group, startIndex);
            }

            // The header row is always visible, even for a closed group.
            _internalGroupIndexs.Add(realIndex);
            realIndex++;

            int itemsCount = groupItem.Items.Count();
            if (groupItem.IsOpen)
            {
                for (int i = 0; i < itemsCount; i++)
                {
                    _internalGroupIndexs.Add(realIndex);
                    realIndex++;
                }
            }
            else
            {
                // A closed group's items still occupy _localList positions, so they are skipped
                // here to keep later groups' positions right.
                realIndex += itemsCount;
            }
            return realIndex;
        }

        /// <summary>
        /// Lays out subgroups, then the header, then its items, in the same order IndexGroup uses
        /// to number them.
        /// </summary>
        private void LoadGroupData(GroupItem groupItem)
        {
            foreach (var subGroup in groupItem.Groups)
            {
                LoadGroupData(subGroup);
            }

            _localList.Add(groupItem);
            foreach (var item in groupItem.Items)
            {
                _localList.Add(item);
            }
        }

        private bool CheckFlag(ItemsProviderFlags flag)
        {
            return (_flags & flag) != 0;
        }

        private void SetFlag(ItemsProviderFlags flags, bool isFlaged)
        {
            if (isFlaged)
            {
                _flags |= flags;
            }
            else
            {
                _flags &= ~flags;
            }
        }

        private void AddGroupItems(GroupItem groupItem, IGrouping<object, object> group)
        {
            foreach (var item in group)
            {
                groupItem.Items.Add(item);
            }
        }

        /// <summary>
        /// Groups only by the first description, by the key GroupHandler returns for each item.
        /// </summary>
        private void GroupData()
        {

            // Headers from an earlier grouping are still in _localList and would otherwise be
            // grouped as items.
            if (CheckFlag(ItemsProviderFlags.Grouped))
            {
                for (int i = _localList.Count - 1; i >= 0; i--)
                {
                    if (_localList[i] is GroupItem)
                    {
                        _localList.RemoveAt(i);
                    }
                }
            }



            var newGroups = new Dictionary<Tuple<string, object>, GroupItem>();
            _groupItems.Clear();
            GroupItemDescription desc = _groupCollection[0];

            IEnumerable<IGrouping<object, object>> groups;
            if (desc.SortDirection.HasValue)
            {
                groups = desc.SortDirection.Value == ListSortDirection.Descending ? (_localList.GroupBy(item => GroupHandler(desc.Name, item))).OrderByDescending(group => group.Key)
                    : (_localList.GroupBy(item => GroupHandler(desc.Name, item))).OrderBy(group => group.Key);
            }
            else
            {
                groups = _localList.GroupBy(item => GroupHandler(desc.Name, item)).OrderBy(group => group.Key);
            }
            GroupItem groupItem = null;
            foreach (var group in groups)
            {
                var groupKey = new Tuple<string, object>(desc.Name, group.Key);
                // An existing group is refilled in place, so its object, open state and
                // OpenChanged subscription survive.
                if (_groups.ContainsKey(groupKey))
                {
                    groupItem = _groups[groupKey];
                    groupItem.Items.Clear();
                    AddGroupItems(groupItem, group);
                    newGroups.Add(groupKey, groupItem);
                    _groups.Remove(groupKey);
                }
                else
                {
                    groupItem = new GroupItem(desc.Name, group.Key, group, GroupsOpenByDefault);
                    groupItem.OpenChanged += GroupItem_OpenChanged;
                    newGroups.Add(groupKey, groupItem);
                }
                _groupItems.Add(groupItem);



            }

            // Groups that were not matched this time are dropped, and their handlers are detached
            // before the dictionary is replaced.
            foreach (var g in _groups.Values)
            {
                g.OpenChanged -= GroupItem_OpenChanged;
            }
            _groups = newGroups;
        }



       

        /// <summary>
        /// Opening or closing a group changes only which rows are visible, so the map is rebuilt
        /// but _localList is not.
        /// </summary>
        protected virtual void GroupItem_OpenChanged(GroupItem obj)
        {
            RefreshGroupIndexes();
            RaiseRefreshEvent();
        }

        #endregion


        /// <summary>
        /// Returns the item's visible row, or -1 when it is hidden by the filter or placed inside a
        /// group; wrappedItem returns what was actually stored.
        /// </summary>
        public int Add(object item, out object wrappedItem)
        {
            wrappedItem = item;
            if (AddItemCallback != null)
            {
                wrappedItem = AddItemCallback(item);
            }

            var indexableItem = wrappedItem as IIndexable;
            if (indexableItem != null)
            {
                // The index is 1-based and taken before the add: with 4 items in the source, the
                // new one gets 5.
                indexableItem.Index = _sourceList.Count + 1;
            }

            _sourceList.Add(wrappedItem);

            // A hidden item stays in the source and reappears when a later Filter call no longer
            // excludes it.
            if (IsItemFiltered(wrappedItem))
            {
                SetFlag(ItemsProviderFlags.Filtered, true);
                return -1;
            }

            // The item is added to _localList first so that ReGroup, which groups _localList,
            // places it in its group.
            if (CheckFlag(ItemsProviderFlags.Grouped))
            {
                _localList.Add(wrappedItem);
                ReGroup();
                if (CheckFlag(ItemsProviderFlags.Sorted))
                {
                    SortGroups();
                }
                // The item lands inside its group, not at the end, so the view reloads through
                // NeedsRefresh and -1 keeps the caller from appending it as the last row.
                RaiseRefreshEvent();
                return -1;
            }
            else if (!_localList.Count.Equals(_sourceList.Count))
            {
                // When both fields share one list, the counts are already equal after the source
                // add, so this check prevents adding the item twice; otherwise it is appended at
                // the end of the view.
                _localList.Add(wrappedItem);
            }

            var idx = IndexOf(wrappedItem);

            return idx;
        }

        /// <summary>
        /// Return the precise item from this provider.
        /// </summary>
        /// <param name="item"></param>
        protected virtual object FindItem(object item)
        {
            // Matching by Id lets a caller pass an equal copy and still reach the stored instance;
            // non-identifiable items return null.
            var id = item as IIdentifiable;

            if (id != null)
            {
                foreach (var obj in (_sourceList))
                {
                    var idobj = obj as IIdentifiable;
                    if (idobj != null)
                    {
                        if (idobj.Id == id.Id)
                        {
                            return idobj;
                        }
                    }
                }
            }

            return null;
        }

        public bool Remove(object item)
        {
            // When no Id match is found, the list's own equality is used to remove the passed
            // object.
            var existingItem = FindItem(item);
            if (existingItem != null)
            {
                item = existingItem;
            }
            bool hasRemoved = _sourceList.Remove(item);
            if (hasRemoved)
            {
                ItemRemoved(item as T);

                // When _localList shares _sourceList, the item is already gone, and this Remove
                // simply finds nothing.
                _localList.Remove(item);
                // Regrouping rebuilds the groups from the updated _localList, so the removed item
                // drops out of its group and the row map.
                if (CheckFlag(ItemsProviderFlags.Grouped))
                {
                    ReGroup();
                }
                RaiseRefreshEvent();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The index refers to the source list, not to a visible row; an out-of-range index is
        /// ignored.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (index >= 0 && index < _sourceList.Count)
            {
                var item = _sourceList[index];
                Remove(item);
            }
        }

        public void Clear()
        {
            _localList.Clear();
            // This also empties the list passed to the constructor, since it is the same object.
            _sourceList.Clear();
            _internalGroupIndexs.Clear();
            _groupItems.Clear();
            RaiseRefreshEvent();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only drops references; any later call that touches the lists will throw
        /// NullReferenceException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _customSort = null;
                _filter = null;
                _groupCollection = null;
                _groupHandler = null;
                _groupItems = null;
                _groups = null;
                _localList = null;
                _sourceList = null;
                _sortCollection = null;
            }
        }
    }
}
