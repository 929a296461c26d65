/*
 * Wraps an items provider and a VirtualizingCollection built on that same provider as a view that
 * a WPF control can bind to, adding sort and group descriptions, a current item and deferred
 * refresh. A change to SortDescriptions or GroupDescriptions re-sorts or re-groups through the
 * provider at once. While a DeferRefresh scope is open, such a change only sets a pending flag,
 * and Refresh consumes it when the last scope closes. Refresh runs a pending regroup first, then
 * either a re-sort or a plain reset of the collection. A private flag set also blocks reentrant
 * refreshes and mutes the handlers while the view rewrites its own sort list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Helpers;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.DataVirtualization
{
    public class VirtualView: BaseViewModel,IDisposable
    {
        /// <summary>
        /// Shared with Collection, which gets the same provider in the constructor; disposing
        /// Collection also disposes this provider.
        /// </summary>
        private IItemsProvider _itemsProvider;
        private bool IsDisposed { get; set; }
        public VirtualizingCollection Collection { get; private set; } 
        /// <summary>
        /// Number of open DeferRefresh scopes; the view counts as deferred while this is above
        /// zero.
        /// </summary>
        private int _defferCount;
        /// <summary>
        /// Bit set of VirtualViewFlags, read and written only through CheckFlag and SetFlag.
        /// </summary>
        private VirtualViewFlags _flags;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="itemsProvider"></param>
        /// <param name="pageSize"></param>
        public VirtualView(IItemsProvider itemsProvider, int pageSize = 1000 )
        {
            Collection = new VirtualizingCollection(itemsProvider, pageSize);
            _itemsProvider = itemsProvider;
            // Refresh requests from the provider go through ItemsProvider_NeedRefresh, which drops
            // them while deferred or while changes are ignored.
            _itemsProvider.NeedsRefresh += ItemsProvider_NeedRefresh;
            SortDescriptions = new ObservableCollection<SortDescription>();
            SortDescriptions.CollectionChanged += SortDescriptions_CollectionChanged;
            GroupDescriptions = new ObservableCollection<GroupItemDescription>();
            GroupDescriptions.CollectionChanged += Groups_CollectionChanged;
        }

        /// <summary>
        /// When true, sort and group refreshes set CurrentItem to null and back, so listeners hear
        /// about the same item again after the order changed.
        /// </summary>
        public bool IsSyncWithCurrentItem { get=>_isSyncWithCurrentItem; set {_isSyncWithCurrentItem = value;OnPropertyChanged(nameof(IsSyncWithCurrentItem));} }
        public ObservableCollection<SortDescription> SortDescriptions { get; set; }
        public ObservableCollection<GroupItemDescription> GroupDescriptions { get; private set; }

        private bool IsViewDefered
        {
            get { return _defferCount > 0; }
        }

        [Flags]
        private enum VirtualViewFlags
        {
            SortChanged = 1,
            GroupChanged = 2,
            IgnoreChanges = 4,
            IsRefreshing = 8,
        }

        /// <summary>
        /// Returned by DeferRefresh; disposing it ends one deferral, and clearing _view makes a
        /// second Dispose do nothing, so the counter drops once per scope.
        /// </summary>
        private class DeferHelper : IDisposable
        {
            private VirtualView _view;

            public DeferHelper(VirtualView collectionView)
            {
                _view = collectionView;
            }

            public void Dispose()
            {
                if(_view != null)
                {
                    _view.EndDefer();
                    _view = null;
                }
                GC.SuppressFinalize(this);
            }
        }

        public event Action<object> CurrentItemChanged; 

        private object _currentItem;
        private bool _isSyncWithCurrentItem = true;

        /// <summary>
        /// Every set raises both PropertyChanged and CurrentItemChanged, even when the value is the
        /// same.
        /// </summary>
        public object CurrentItem
        {
            get { return _currentItem; }
            set
            {
                _currentItem = value;
                OnPropertyChanged(nameof(CurrentItem));
                OnCurrentItemChanged(value);
            }
        }

        private void OnCurrentItemChanged(object item)
        {
            if (CurrentItemChanged != null)
                CurrentItemChanged(item);
        }


        public void Add(object item)
        {
            if (IsDisposed)
                return;
            Collection.Add(item);
        }

        /// <summary>
        /// Each item goes through Add and Collection.Add on its own, so each one raises its own Add
        /// notification.
        /// </summary>
        public void AddRange(IList items)
        {
            if (IsDisposed)
                return;
            foreach (object o in items)
            {
                Add(o);
            }
        }

        /// <summary>
        /// Off the UI thread the whole call is posted to the application dispatcher and returns at
        /// once; the removal then happens later on the UI thread.
        /// </summary>
        public void RemoveRange(IList items)
        {
            var dispatcher = Application.Current.Dispatcher;
            if(!dispatcher.CheckAccess())
            {
                dispatcher.BeginInvoke(new Action<IList>(RemoveRange), items);
                return;
            }

            foreach (object o in items)
            {
                Remove(o);
            }
        }

        /// <summary>
        /// Removes through the provider only; Collection is not reset or notified here.
        /// </summary>
        public void Remove(object item) 
        {
            _itemsProvider.Remove(item);
        }

        /// <summary>
        /// Throws while a DeferRefresh scope is open.
        /// </summary>
        public void RefreshFilter()
        {
            if (IsViewDefered)
                throw new Exception("View is difered");

            _itemsProvider.Filter();
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Collection.Dispose also disposes the shared provider, so here only the event
        /// subscription is undone; Collection is nulled and announced so bindings let go of it, and
        /// Add and AddRange then do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Collection != null)
                {
                    Collection.Dispose();
                    Collection = null;
                    OnPropertyChanged(nameof(Collection));
                }
                if (_itemsProvider != null)
                    _itemsProvider.NeedsRefresh -= ItemsProvider_NeedRefresh;
                _itemsProvider = null;
                IsDisposed = true;
            }
        }

        /// <summary>
        /// While deferred, only SortChanged is recorded and the re-sort waits for Refresh;
        /// IgnoreChanges, set by NormelizeSorting, keeps its own rewrite of the list from
        /// re-entering here.
        /// </summary>
        private void SortDescriptions_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (CheckFlag(VirtualViewFlags.IgnoreChanges))
                return;
            if (IsViewDefered)
            {
                SetFlag(VirtualViewFlags.SortChanged, true);
                return;
            }
            RefreshSort();
        }


        private void Groups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (CheckFlag(VirtualViewFlags.IgnoreChanges))
                return;
            if (IsViewDefered)
            {
                SetFlag(VirtualViewFlags.GroupChanged, true);
                return;
            }
            RefreshGroup();
        }

        /// <summary>
        /// Copies the direction of each sort description whose property matches a group's Name onto
        /// that group; if several match, the last one wins.
        /// </summary>
        private void UpdateGroupDescription()
        {
            foreach (var groupItem in GroupDescriptions)
              foreach (var sortDescriptions in SortDescriptions.Where(sortDescription => sortDescription.PropertyName == groupItem.Name))
              {
                  // Make sure to see that we have always GroupbySortdirection for all groups
                  groupItem.SortDirection = sortDescriptions.Direction;
              
              }
        }

        /// <summary>
        /// Ignored while deferred, because closing the last scope runs Refresh anyway.
        /// </summary>
        private void ItemsProvider_NeedRefresh()
        {
            if(IsViewDefered || CheckFlag(VirtualViewFlags.IgnoreChanges))
                return;
            Refresh();
        }
        /// <summary>
        /// The current item is captured before sorting so it can be announced again afterward. The
        /// provider gets only the sort descriptions for properties that are not grouped, and
        /// Collection is then reset so its pages reload in the new order.
        /// </summary>
        private void RefreshSort()
        {
            var currentItem = CurrentItem;
            NormelizeSorting();
            UpdateGroupDescription();
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            _itemsProvider.Sort(GetSortDescription());
            RefreshView();
            SetFlag(VirtualViewFlags.SortChanged, false);
            if (IsSyncWithCurrentItem && currentItem != null)
            {
                CurrentItem = null;
                CurrentItem = currentItem;
            }
        }

        /// <summary>
        /// Unlike RefreshSort, this passes all sort descriptions along with the groups and does not
        /// reset Collection itself; when called from Refresh, the RefreshSort or RefreshView that
        /// follows does the reset.
        /// </summary>
        private void RefreshGroup()
        {
            NormelizeSorting();
            UpdateGroupDescription();
            var currentItem = CurrentItem;
            _itemsProvider.Group(GroupDescriptions,SortDescriptions);
            if (IsSyncWithCurrentItem && currentItem != null)
            {
                CurrentItem = null;
                CurrentItem = currentItem;
            }
          
            SetFlag(VirtualViewFlags.GroupChanged, false);
        }

        private void RefreshView()
        {
            Collection.Reset();
        }

        /// <summary>
        /// Example: [Name asc, Date desc, Name desc] becomes [Name desc, Date desc]; a repeated
        /// property keeps its first position but takes its last direction. The list is rewritten
        /// only when duplicates were found, and IgnoreChanges is set so the Clear and Add calls
        /// don't start a re-sort.
        /// </summary>
        private void NormelizeSorting()
        {
            // Removing duplicate sorting (sorting by name twice will cause error)
            var newSortList = new List<SortDescription>();
            foreach (var sortDesc in SortDescriptions)
            {
                var index = newSortList.FindIndex(s => s.PropertyName == sortDesc.PropertyName);
                if (index > -1)
                    newSortList[index] = sortDesc;
                else
                    newSortList.Add(sortDesc);
            }


            if (SortDescriptions.Count != newSortList.Count)
            {
                try
                {
                    SetFlag(VirtualViewFlags.IgnoreChanges, true);
                    SortDescriptions.Clear();
                    foreach (var sortDesc in newSortList)
                        SortDescriptions.Add(sortDesc);
                }
                finally
                {
                    SetFlag(VirtualViewFlags.IgnoreChanges, false);
                }
            }
        }

        /// <summary>
        /// Drops the sort descriptions whose property is grouped, since the group carries that
        /// direction. Example: groups [Category] with sorts [Category asc, Name asc] give [Name
        /// asc]. Each Where captures its own loop variable, so the filters stack.
        /// </summary>
        private List<SortDescription> GetSortDescription()
        {
            var result = new List<SortDescription>();
            IEnumerable<SortDescription> tmp = SortDescriptions;

            foreach (var groupDescription in GroupDescriptions)
            {
                tmp = tmp.Where(s => s.PropertyName != groupDescription.Name);
            }


            result = tmp.ToList();
            
            return result;
        }

        /// <summary>
        /// Scopes nest: each call adds one to the counter, and the returned object must be disposed
        /// once to take it off again.
        /// </summary>
        public IDisposable DeferRefresh()
        {
            _defferCount++;
            return new DeferHelper(this);
        }

        /// <summary>
        /// Only closing the outermost scope triggers Refresh, which applies any sort or group
        /// change recorded in the meantime.
        /// </summary>
        private void EndDefer()
        {
            _defferCount--;
            if(_defferCount == 0)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Throws while deferred, and returns at once if a refresh is already running. Group
        /// changes are applied before sort changes, and with no pending sort the collection is just
        /// reset.
        /// </summary>
        public void Refresh() 
        {
            if(IsViewDefered)
                throw new Exception("View is difered");

            if(CheckFlag(VirtualViewFlags.IsRefreshing))
                return;

            SetFlag(VirtualViewFlags.IsRefreshing, true);

            if (CheckFlag(VirtualViewFlags.GroupChanged))
                RefreshGroup();

            if (CheckFlag(VirtualViewFlags.SortChanged))
                RefreshSort();
            else
                RefreshView();
            
            SetFlag(VirtualViewFlags.IsRefreshing, false);
        }

        #region Flags
        /// <summary>
        /// True when any bit of the given mask is set.
        /// </summary>
        private bool CheckFlag(VirtualViewFlags flag)
        {
            return (_flags &  flag) != default(VirtualViewFlags);
        }

        private void SetFlag(VirtualViewFlags flags, bool isFlaged)
        {
            if(isFlaged)
                _flags |= flags;
            else
                _flags &= ~flags;
        }
        #endregion Flags
    }
}
