using System;
using Components.Search;
using Components.TableView.Model;

namespace Components.FilterableVirtualListView {
    /// <summary>
    /// Abstraction for any potential Filterable VirtualListView entry. This is the list item that
    /// clients of the filterable virtual list view should derive from.
    ///
    /// Note that this is not derived from ButtonListItem, and is instead an alterior design.
    /// </summary>
    public interface IResultListItem {
        /// <summary>
        /// Type of the result item's value (for sorting).
        /// </summary>
        Type ValueType { get; set; }
    }
}
