/*
 * A virtual list view that can hide rows not matching a text filter while keeping the full set of
 * rows. When the filter first becomes non-empty, the shown rows are copied into OriginalItems. The
 * matches then go into FilteredItems and replace the shown rows, and an empty filter puts the copy
 * back. While a filter is active, adding, removing and clearing rows keep both lists in step with
 * the shown rows, so new rows appear only if they match. Every one of these paths locks on the
 * control itself. ItemsCountChanged reports the shown and total counts whenever a filter change
 * alters the number of shown rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Components.Search;

namespace Components.FilterableVirtualListView
{
    public class FilterableVirtualListViewControl : VirtualListView.VirtualListViewControl
    {
        #region Members

        /// <summary>
        /// Both lists are null until the first non-empty filter. While isFilterActive is true,
        /// OriginalItems holds every row and FilteredItems the matching subset.
        /// </summary>
        protected List<ListViewItem> FilteredItems { get; private set; }
        protected List<ListViewItem> OriginalItems { get; private set; }
        protected bool isFilterActive;
        protected string currentFilter;
        /// <summary>
        /// Called with one condition and one sub-item text; the constructors fall back to
        /// Filters.SubstringFilter when none or null is given.
        /// </summary>
        public CheckFilter FilterMethod { get; set; }

        #endregion

        #region Event

        public event EventHandler<ItemsCountChangedEventArgs> ItemsCountChanged;

        #endregion
        #region C'tor
        public FilterableVirtualListViewControl(CheckFilter filter)
        {
            if (filter == null)
            {
                FilterMethod = Filters.SubstringFilter;
            }
            else
            {
                FilterMethod = filter;
            }
        }
        public FilterableVirtualListViewControl()
        {
            FilterMethod = Filters.SubstringFilter;
        }
        #endregion

        #region Methods

        public void OnFilterChange(object sender, FilterListEventArgs e)
        {
            lock (this)
            {
                // The shown-row count before the change, compared afterwards to decide whether to
                // raise ItemsCountChanged.
                var originalItemCount = _items.Count;
                if (e.Filter.Length == 0)
                {
                    // An empty filter while none is active leaves the rows untouched.
                    if (isFilterActive)
                    {
                        SetOriginalItems();
                        isFilterActive = false;
                    }
                    //set the whole list without any filtering
                }
                else
                {
                    // The copy is taken only when going from unfiltered to filtered, so each new
                    // filter is applied to the full set. For example, filtering by "ab" and then
                    // by "a" brings back rows that "ab" had hidden.
                    if (!isFilterActive)
                    {
                        CopyOriginalItems();
                    }
                    isFilterActive = true;
                    currentFilter = e.Filter;
                    FilteredItems = FilterRange(OriginalItems, currentFilter);
                    SetFilteredItems();
                }
                var newItemCount = _items.Count;
                if (originalItemCount != newItemCount && ItemsCountChanged != null)
                {
                    ItemsCountChanged(this, new ItemsCountChangedEventArgs(newItemCount, OriginalItems.Count));
                }
            }
        }

        /// <summary>
        /// The filter text is split on "||" into alternatives, and each alternative on "&amp;&amp;"
        /// into conditions. A row matches when, for some alternative, every condition is met by at
        /// least one of its sub-items. For "foo&amp;&amp;bar||baz", a row matches if some sub-item
        /// meets "foo" and some, possibly different, sub-item meets "bar", or if any sub-item meets
        /// "baz". Text made only of separators, such as "||", gives no alternatives, so no row
        /// matches.
        /// </summary>
        protected bool FilterSingleItem(ListViewItem item, string filterText)
        {
            var result = false;
            var or = new[] { "||" };
            var and = new[] { "&&" };
            foreach (var orTerm in filterText.Split(or, StringSplitOptions.RemoveEmptyEntries).Where(term => term.Length != 0))
            {
                var found = false;
                foreach (var condition in orTerm.Split(and, StringSplitOptions.RemoveEmptyEntries).Where(condition => condition.Length != 0))
                {
                    // Reset for each condition so that a match found for an earlier condition does
                    // not count for this one.
                    found = false;
                    foreach (ListViewItem.ListViewSubItem subitem in item.SubItems)
                    {
                        found = FilterMethod(condition, subitem.Text);
                        if (found) break;
                    }
                    if (!found) break;
                }
                // An alternative whose text holds only "&&" has no conditions, so found stays
                // false and it matches nothing.
                if (found)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        protected List<ListViewItem> FilterRange(IEnumerable<ListViewItem> items, string filterText)
        {
            var newItems = new List<ListViewItem>();
            foreach (ListViewItem item in items)
            {
                if (FilterSingleItem(item, filterText))
                {
                    newItems.Add(item);
                }
            }
            return newItems;
        }

        protected void CopyOriginalItems()
        {
            // A new list holding the same item references, so later changes to the shown rows do
            // not alter the copy.
            OriginalItems = new List<ListViewItem>(_items);
        }

        protected void SetOriginalItems()
        {
            _items.Clear();
            _items.AddRange(OriginalItems);
        }

        protected void SetFilteredItems()
        {
            _items.Clear();
            _items.AddRange(FilteredItems);
        }
        #endregion
        #region Overrides

        public override void Add(ListViewItem item)
        {
            lock (this)
            {
                if (isFilterActive == false)
                {
                    base.Add(item);
                }
                else
                {
                    // While filtered, a new row always joins OriginalItems so that it shows once
                    // the filter is cleared, but it is shown now only if it matches currentFilter.
                    if (FilterSingleItem(item, currentFilter))
                    {
                        _items.Add(item);
                        FilteredItems.Add(item);
                    }
                    OriginalItems.Add(item);
                }
            }
        }

        public override void AddRange(IEnumerable<ListViewItem> items)
        {
            lock (this)
            {
                if (isFilterActive == false)
                {
                    base.AddRange(items);
                }
                else
                {
                    var filteredItems = FilterRange(items, currentFilter);
                    if (filteredItems.Count != 0)
                    {
                        _items.AddRange(filteredItems);
                        FilteredItems.AddRange(filteredItems);
                    }
                    OriginalItems.AddRange(items);
                }
            }
        }

        public override bool Remove(ListViewItem item)
        {
            lock (this)
            {
                // The item is also taken out of the backing lists so it does not come back when
                // the filter changes or is cleared; the return value comes from the base removal
                // of the shown row.
                if (isFilterActive)
                {
                    OriginalItems.Remove(item);
                    FilteredItems.Remove(item);
                }
                return base.Remove(item);
            }
        }

        public override int RemoveRange(IEnumerable<ListViewItem> items)
        {
            lock (this)
            {
                if (isFilterActive)
                {
                    foreach (var item in items)
                    {
                        OriginalItems.Remove(item);
                        FilteredItems.Remove(item);
                    }
                }
                return base.RemoveRange(items);
            }
        }

        public override void Clear()
        {
            lock (this)
            {
                base.Clear();
                // The filter stays active after clearing, so rows added later are still checked
                // against currentFilter.
                if (isFilterActive)
                {
                    OriginalItems.Clear();
                }
            }
        }
        #endregion
    }

    public class FilterListEventArgs : EventArgs
    {
        #region Properties

        public string Filter { get; protected set; }

        #endregion

        #region C'tor

        public FilterListEventArgs(string filter)
        {
            Filter = filter;
        }

        #endregion
    }

    /// <summary>
    /// CurrentCount is the number of rows shown; WholeDataCount is the unfiltered total.
    /// </summary>
    public class ItemsCountChangedEventArgs : EventArgs
    {
        #region Properties

        public int CurrentCount { get; private set; }
        public int WholeDataCount { get; private set; }

        #endregion

        #region C'tor

        public ItemsCountChangedEventArgs(int currentCount, int wholeDataCount)
        {
            CurrentCount = currentCount;
            WholeDataCount = wholeDataCount;
        }

        #endregion
    }
}
