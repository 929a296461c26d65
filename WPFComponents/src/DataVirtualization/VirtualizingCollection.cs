/*
 * Presents a provider's items as a list that WPF can bind to, loading them in fixed-size pages
 * only when an index is read. The indexer maps an index to a page and an offset and loads that
 * page. It also loads the next page past the midpoint or the previous page before it, then evicts
 * pages left untouched longer than the timeout. Pages and their touch times sit in two
 * dictionaries, and wherever both are held, the page lock is taken before the touch-time lock.
 * Count is loaded lazily from the provider and reloaded after Reset. Add forwards to the provider
 * on the UI thread and raises an Add notification, while the other mutating list members throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Scripting.Utils;
using WPFComponents.Utils.MVVM;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Threading;
using WPFComponents.Properties;

namespace WPFComponents.DataVirtualization
{
    public class VirtualizingCollection : BaseViewModel, IList<object>, IList, INotifyCollectionChanged, IDisposable
    {
        private IItemsProvider _itemsProvider;
        private readonly bool _usePages;
        /// <summary>
        /// Used only when a page size above zero was given; otherwise PageSize falls back to Count.
        /// </summary>
        private readonly int _pageSize = 1000;
        /// <summary>
        /// Milliseconds a page may go untouched before CleanUpPages evicts it.
        /// </summary>
        private readonly long _pageTimeout = 30000;
        /// <summary>
        /// -1 means not loaded yet; the getter then asks the provider for both counts.
        /// </summary>
        private int _count = -1;
        private int _countWithoutGroups = -1;
        /// <summary>
        /// Cached pages by page index; a page can hold fewer than PageSize items until it is topped
        /// up.
        /// </summary>
        private readonly Dictionary<int, IList<object>> _pages = new Dictionary<int, IList<object>>();
        /// <summary>
        /// Last time each cached page was requested, with the same keys as _pages.
        /// </summary>
        private readonly Dictionary<int, DateTime> _pageTouchTimes = new Dictionary<int, DateTime>();

        public VirtualizingCollection(IItemsProvider itemsProvider, int pageSize, int pageTimeout)
            : this(itemsProvider, pageSize)
        {
            _pageTimeout = pageTimeout;
        }

        /// <summary>
        /// A page size of zero or less turns paging off, so the whole list is fetched as a single
        /// page of Count items.
        /// </summary>
        public VirtualizingCollection(IItemsProvider itemsProvider, int pageSize)
            : this(itemsProvider)
        {
            _pageSize = pageSize;
            _usePages = _pageSize > 0;
        }

        /// <summary>
        /// Leaves paging off, so PageSize equals Count.
        /// </summary>
        public VirtualizingCollection(IItemsProvider itemsProvider)
        {
            _itemsProvider = itemsProvider;
        }


        public IItemsProvider ItemsProvider
        {
            get { return _itemsProvider; }
        }

        public int PageSize
        {
            get { return _usePages ? _pageSize: Count; }
        }

        public long PageTimeout
        {
            get { return _pageTimeout; }
        }

        public int Pages
        {
            get
            {
                lock (_pages)
                    return _pages.Count;
            }
        }

        /// <summary>
        /// Number of items in collection
        /// </summary>
        public virtual int Count
        {
            // Reading Count while it is -1 loads both counts from the provider; the setter raises
            // PropertyChanged.
            get
            {
                if (_count == -1)
                    LoadCount();

                return _count;
            }
            protected set
            {
                _count = value;
                OnPropertyChanged("Count");
            }
        }

        public virtual int CountWithoutGroups
        {
            get
            {
                if (_countWithoutGroups == -1)
                    LoadCount();

                return _countWithoutGroups;
            }
            protected set
            {
                _countWithoutGroups = value;
                OnPropertyChanged("CountWithoutGroups");
            }
        }


        /// <summary>
        /// Returns the item at the given index
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public object this[int index]
        {
            get
            {
                // Determine the page number and the offset within the page
                int pageIndex = index / PageSize;
                int pageOffset = index % PageSize;

                // Request primary page
                RequestPage(pageIndex);

                // Request adjacent pages if needed
                if (_usePages)
                {
                    // Example with PageSize 1000: index 1700 is page 1, offset 700, which is past
                    // the midpoint, so page 2 is also loaded if it lies within Count. Index 1200
                    // (offset 200) loads page 0 as well. Offset 500 exactly loads no neighbour.
                    if (pageOffset > PageSize/2 && pageIndex < Count/PageSize)
                        RequestPage(pageIndex + 1);

                    if (pageOffset < PageSize/2 && pageIndex > 0)
                        RequestPage(pageIndex - 1);
                }

                // Eviction runs on every read, after the pages for this index were touched, so
                // they survive it.
                CleanUpPages();

                lock (_pages)
                {
                    if (_pages.ContainsKey(pageIndex))
                    {
                        // A page holding fewer items than offset + 1 is topped up, starting from
                        // its current length, before it is read.
                        if (_pages[pageIndex].Count < pageOffset + 1)
                        {
                            RequestPage(pageIndex, _pages[pageIndex].Count);
                        }


                        return _pages[pageIndex][pageOffset];

                    }
                    else
                    {
                        // page is being loaded
                        return null;
                    }
                }
            }
            set { throw new NotSupportedException(); }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public void CopyTo(object[] array, int arrayIndex)
        {
            throw new NotSupportedException();
        }

        public bool Remove(object item)
        {
            throw new NotSupportedException();
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object item)
        {
            throw new NotSupportedException();
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsDisposed { get; private set; }


        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, object item)
        {
            throw new NotSupportedException();
        }

        public void Add(object item)
        {
           InternalAdd(item);
        }

        /// <summary>
        /// Off the UI thread, the add is posted to the dispatcher at idle priority and -1 is
        /// returned at once. On the UI thread the provider returns the new item's index, or -1, and
        /// Count is set from that index: 41 gives a Count of 42. The Add notification carries the
        /// object the provider handed back, not the argument.
        /// </summary>
        private int InternalAdd(object item)
        {
            var dispatcher = Application.Current.Dispatcher;

            if(!dispatcher.CheckAccess())
            {
               dispatcher.BeginInvoke(new Func<object, int>(InternalAdd),DispatcherPriority.ApplicationIdle ,item);
                return -1;
               
            }

            if (_itemsProvider == null)
                return -1;
            object addedObject;
            int id = _itemsProvider.Add(item, out addedObject);

            if(id == -1)
                return -1;

            Count = id + 1;
            CountWithoutGroups = id + 1;

            NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, addedObject));


            return id;
        }

        int IList.Add(object item)
        {
          return  InternalAdd(item);
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Returns -1 for null or after disposal, otherwise the provider's answer; no pages are
        /// loaded.
        /// </summary>
        public int IndexOf(object item)
        {
            if (item == null || IsDisposed)
                return -1;

            return _itemsProvider.IndexOf(item);
        }

        public bool Contains(object item)
        {
            if (item == null || IsDisposed)
                return false;

            return _itemsProvider.IndexOf(item) != -1;
        }

        /// <summary>
        /// Count is read once, so items added during enumeration are not visited; each item goes
        /// through the indexer and may load pages.
        /// </summary>
        public IEnumerator<object> GetEnumerator()
        {
            // Return the objects to me an index at a time
            int count = Count;
            for (int i = 0; i < count; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Page 0 is never evicted, and each evicted page goes to the provider's CleanPage before
        /// it is dropped.
        /// </summary>
        public void CleanUpPages()
        {
            lock (_pages)
            lock (_pageTouchTimes)
            {
                List<int> keys = _pageTouchTimes.Keys.ToList();
                foreach (int i in keys)
                     if (i != 0)
                        if ((DateTime.Now - _pageTouchTimes[i]).TotalMilliseconds > PageTimeout)
                        {
                            ItemsProvider.CleanPage(_pages[i]);
                            _pages.Remove(i);
                            _pageTouchTimes.Remove(i);
                            OnPropertyChanged("Pages");
                        }
            }

        }

        protected virtual void AddPage(int pageIndex, IList<object> page)
        {
            lock (_pages)
                lock (_pageTouchTimes)
                {
                    _pages.Add(pageIndex, page);
                    _pageTouchTimes.Add(pageIndex, DateTime.Now);
                }
        }

        /// <summary>
        /// The page lock is held across the check and the load, so two readers can't both find a
        /// page missing and fetch it. A cached page is reloaded only when it holds fewer than
        /// offset + 1 items, and its touch time is refreshed either way; Pages is announced only
        /// when a new page was added.
        /// </summary>
        protected virtual void RequestPage(int pageIndex, int offset = 0)
        {
            bool updatePropNotification;

            lock (_pages)
            {
                updatePropNotification = false;
                bool isPageExists = IsPageExists(pageIndex);

                if (!isPageExists)
                {
                   LoadPage(pageIndex, offset);
                   updatePropNotification = true;
                }
                else
                {
                    if(_pages[pageIndex].Count < offset + 1 )
                        LoadPage(pageIndex, offset);
                    ResetPageTimeStamp(pageIndex);
                }
            }

            if (updatePropNotification)
                OnPropertyChanged("Pages");

        }

        private void ResetPageTimeStamp(int pageIndex)
        {
            lock (_pageTouchTimes)             
                _pageTouchTimes[pageIndex] = DateTime.Now;
        }

        private bool IsPageExists(int pageIndex)
        {
            lock(_pages)
                return _pages.ContainsKey(pageIndex);
        }

        protected virtual void LoadCount()
        {
            Count = FetchCount();
            CountWithoutGroups = FetchCountWithoutGroups();
        }

        /// <summary>
        /// For a cached page the fetched items are appended to it; otherwise the fetched list
        /// becomes the new page.
        /// </summary>
        protected virtual void LoadPage(int pageIndex, int offset = 0)
        {
            var stopwatch = Stopwatch.StartNew();

            if (_pages.ContainsKey(pageIndex))
            {
                IList<object> list = FetchPage(pageIndex, offset);
                CollectionUtils.AddRange(_pages[pageIndex], list);
            }
            else
            {
                IList<object> list = FetchPage(pageIndex);
                if(!_pages.ContainsKey(pageIndex))
                    AddPage(pageIndex, list);
                
            }

            stopwatch.Stop();
        }

        /// <summary>
        /// Example with PageSize 1000: page 3 starts at 3000. If that page already holds 600 items
        /// and offset is above 0, the remaining 400 are requested from 3600; otherwise 1000 are
        /// requested from 3000.
        /// </summary>
        protected IList<object> FetchPage(int pageIndex, int offset = 0)
        {

            int pageOffset = pageIndex * PageSize;
            if (offset > 0 && _pages[pageIndex].Count < offset + 1)
            {
                // got half of page the rest will be fetched here
                return ItemsProvider.FetchRange(pageOffset + _pages[pageIndex].Count, PageSize - _pages[pageIndex].Count);
            }
            // page wasn't created, fetch it for the first time.
            return ItemsProvider.FetchRange(pageOffset, PageSize);
        }

        /// <summary>
        /// Returns 0 once the provider has been released.
        /// </summary>
        protected int FetchCount()
        {
            if (ItemsProvider != null)
                return ItemsProvider.FetchCount();
            return 0;
        }

        protected int FetchCountWithoutGroups()
        {
            if (ItemsProvider != null)
                return ItemsProvider.FetchCountWithoutGroups();
            return 0;
        }

        /// <summary>
        /// Every cached page is passed to CleanPage and removed; Pages is raised even when nothing
        /// was cached.
        /// </summary>
        public void ClearAllPages()
        {
            lock(_pages)
            lock (_pageTouchTimes)
            {
                var keys = new List<int>(_pageTouchTimes.Keys);
                foreach (var i in keys)
                {
                    ItemsProvider.CleanPage(_pages[i]);
                    _pages.Remove(i);
                    _pageTouchTimes.Remove(i);
                }
            }
            OnPropertyChanged("Pages");
            
        }

        /// <summary>
        /// Both counts go back to -1, so the next read fetches them again. Page 0 is loaded before
        /// the Reset event, so the first read after it comes from the cache.
        /// </summary>
        public void Reset()
        {
            ClearAllPages();
            Count = -1;
            CountWithoutGroups = -1;
            RequestPage(0);
            NotifyCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// IsDisposed is set first, so IndexOf and Contains stop calling the provider; the pages
        /// are cleaned while the provider still exists, and then it is disposed and released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
            {
                IsDisposed = true;
                ClearAllPages();
                _itemsProvider.Dispose();
                _itemsProvider = null;
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void NotifyCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            if(CollectionChanged != null)
                CollectionChanged(this, args);
        }
    }
}
