/*
 * Serves a list of objects to a virtualizing consumer by index and by count. Each read of
 * CurrentList builds that view again from the source list: it is filtered, then ordered by the
 * sort handler, then reversed if the direction is descending. When grouping by a property is on,
 * the view comes from a grouped list instead. Sort and GroupProperty only store state, which later
 * reads of the view pick up. GroupProperty also calls RefreshData to build the grouped list.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

using WPFComponents.Collections;
using WPFComponents.Utils;

namespace WPFComponents.DataVirtualization
{
    public delegate IEnumerable<object> CompareItemsHandler(IEnumerable source, string propertyName);

    public abstract partial class BaseItemsProvider<T> : ISortableItemsProvider, IPropertyGroupItemsProvider, IItemsProvider, IDisposable where T: class
    {
        #region fields

        private bool _disposed;
        private readonly object _lockObject = new object();
        private List<object> _groupedCollection;
        private string _groupedPropertyName;

        #endregion //fields

        #region ctor

        /// <summary>
        /// Starts with an empty source and grouping off; no sort or group handler is set, so
        /// CanSort and CanGroup report false.
        /// </summary>
        protected BaseItemsProvider()
        {
            _localList = new List<object>();
            _groupCollectionByProperty = false;
        }

        protected BaseItemsProvider(IList<object> items, CompareItemsHandler sortHandler, System.Predicate<object> filterFunc, GroupHandler groupHandler = null)
        {
            _localList = items;
            _sortCompareHandler = sortHandler;
            _filterFunc = filterFunc;
            _groupHandler = groupHandler;
        }
        #endregion //ctor

        #region properties

        /// <summary>
        /// Grouped mode returns the stored grouped list as it is, so no filter, sort or direction
        /// is applied to it. Otherwise each read builds a new list. For example, with source
        /// [a,b,c], a filter that rejects b, a handler returning [c,a] and direction Descending,
        /// the result is [a,c].
        /// </summary>
        public IList<object> CurrentList
        {
            get
            {
                if (_groupCollectionByProperty)
                {
                    return _groupedCollection;
                }
                // The sort handler is called only when a sort field is set; the filtered items are
                // passed to it lazily.
                var colFilterListResult = (!string.IsNullOrEmpty(_sortField))
                    ? _sortCompareHandler(_filterFunc == null ? _localList : _localList.Where(x => _filterFunc(x)), _sortField).ToList()
                    : (_filterFunc == null
                        ? _localList
                        : _localList.Where(x => _filterFunc(x)));
                // Descending order comes from reversing whatever the previous step produced, so
                // with no sort field it reverses the filtered source order.
                return (_sortDirection == System.ComponentModel.ListSortDirection.Descending)
                    ? colFilterListResult.Reverse().ToList()
                    : colFilterListResult.ToList();
            }
        }

        /// <summary>
        /// Builds the whole view on every read, and so does each call to GetItemByIndex and
        /// GetIndexOfItem.
        /// </summary>
        public virtual int Count
        {
            get
            {
                return CurrentList.Count;
            }
        }

        public virtual bool CanSort
        {
            get
            {
                return _sortCompareHandler != null;
            }
            // Assigned values are discarded; sortability depends only on whether a sort handler
            // exists.
            set {}
        }

        public virtual bool CanGroup
        {
            get { return _groupHandler != null; }
        }

        #endregion //properties

        #region methods

        #region ISortableItemsProvider

        /// <summary>
        /// Only records the field and direction; the order changes on the next read of CurrentList.
        /// </summary>
        public virtual void Sort(string propertyName, System.ComponentModel.ListSortDirection direction)
        {
            _sortField = propertyName;
            _sortDirection = direction;
        }
        #endregion // ISortableItemsProvider

        #region IItemsProvider

        /// <summary>
        /// Gets the item at the specified index. This method can be called for all indices in the range [0..<see cref="Count" />[.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The item.</returns>
        public virtual object GetItemByIndex(int index)
        {
            return CurrentList[index];
        }

        /// <summary>
        /// Gets the index of the specified item.
        /// </summary>
        /// <returns>The index of the item or -1 if part of the index of the item could not be determinted.</returns>
        public int GetIndexOfItem(object item)
        {
            return CurrentList.IndexOf(item);
        }
        #endregion // IItemsProvider

        #region IDisposable
        /// <summary>
        /// Disposes this instance and releases all resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        /// <param name="disposing">if set to <see langword="true" /> disposes this instance.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The lock and flag make repeated or concurrent calls mark the instance disposed
            // exactly once.
            lock (_lockObject)
            {
                if (!_disposed)
                {
                    if (disposing)
                    {
                        //release references
                    }

                    _disposed = true;
                }
            }
        }
        #endregion // IDisposable


        #region IPropertyGroupItemsProvider

        /// <summary>
        /// A null or empty name turns grouping off and leaves the previous grouped list in place; a
        /// non-empty name rebuilds the groups at once.
        /// </summary>
        public void GroupProperty(string propertyName)
        {
            _groupCollectionByProperty = !string.IsNullOrEmpty(propertyName);
            _groupedPropertyName = propertyName;
            if (_groupCollectionByProperty)
            {
                RefreshData();
            }
        }

        #endregion // IPropertyGroupItemsProvider

        #endregion //methods

        #region other

        public void RefreshData()
        {
            // Does nothing unless grouping is on and a group handler exists.
            if (_groupCollectionByProperty && _groupHandler != null)
            {
                // Groups are built from the unfiltered source, using the property name last
                // passed to GroupProperty.
                _groupedCollection = _groupHandler(_localList, _groupedPropertyName);
            }
        }
        #endregion //other
    }
}
