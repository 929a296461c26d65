using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace WPFComponents.DataVirtualization
{
    /// <summary>
    /// Compares two items by the named property.
    /// </summary>
    public delegate int CompareItemsHandler(string name, object x, object y);

    /// <summary>
    /// Gets the group value of an item for the named group.
    /// </summary>
    public delegate object GroupHandler(string groupName, object item);

    /// <summary>
    /// Defines the source of the items of a virtualized collection.
    /// </summary>
    public interface IItemsProvider : IDisposable
    {
        /// <summary>
        /// Occurs when the items need to be refreshed.
        /// </summary>
        event Action NeedsRefresh;

        /// <summary>
        /// Fetches the number of items.
        /// </summary>
        int FetchCount();

        /// <summary>
        /// Fetches the number of items without the group items.
        /// </summary>
        int FetchCountWithoutGroups();

        /// <summary>
        /// Gets the total count.
        /// </summary>
        int TotalCount { get; }

        /// <summary>
        /// Gets or sets the callback used when an item is added.
        /// </summary>
        Func<Object, Object> AddItemCallback { get; set; }

        /// <summary>
        /// Gets the filter function.
        /// </summary>
        Predicate<Object> FilterFunc { get; }

        /// <summary>
        /// True while items are still being fetched; counts may not be final yet.
        /// </summary>
        bool IsLoading { get; }

        bool CanGroup { get; }

        bool CanSort { get; }

        bool CanFilter { get; }

        bool IsSorted { get; }

        bool IsGrouped { get; }

        /// <summary>
        /// Name kept as is; true when a filter is in effect.
        /// </summary>
        bool IsFiltred { get; }

        /// <summary>
        /// Fetches a range of items.
        /// </summary>
        /// <param name="startIndex">The start index.</param>
        /// <param name="count">The number of items.</param>
        IList<Object> FetchRange(Int32 startIndex, Int32 count);

        /// <summary>
        /// Sorts the items.
        /// </summary>
        /// <param name="sortCollection">The sort descriptions.</param>
        void Sort(IList<SortDescription> sortCollection);

        /// <summary>
        /// Sets the indexes of the items.
        /// </summary>
        void SetIndexes();

        /// <summary>
        /// Filters the items.
        /// </summary>
        void Filter();

        /// <summary>
        /// Groups the items.
        /// </summary>
        /// <param name="groups">The group descriptions.</param>
        /// <param name="sortCollection">The sort descriptions.</param>
        void Group(IList<GroupItemDescription> groups, IList<SortDescription> sortCollection = null);

        /// <summary>
        /// Cleans a page of items.
        /// </summary>
        /// <param name="items">The items.</param>
        void CleanPage(IList<Object> items);

        /// <summary>
        /// Index among the current items after sorting, grouping and filtering.
        /// </summary>
        int IndexOf(Object item);

        /// <summary>
        /// Returns the index of the new item; wrapedItem is the stored form, which may differ from
        /// the input.
        /// </summary>
        int Add(Object item, out Object wrapedItem);

        /// <summary>
        /// Returns false when the item was not present.
        /// </summary>
        bool Remove(Object item);

        void RemoveAt(Int32 index);

        void Clear();

        /// <summary>
        /// True when the item is hidden by the current filter.
        /// </summary>
        bool IsItemFiltered(Object item);
    }
}
