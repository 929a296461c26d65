using System;
using System.Collections.Generic;

namespace WPFComponents.DataVirtualization
{
    /// <summary>
    /// Defines the indexed items source.
    /// </summary>
    public interface ISelectableItemsProvider : IItemsProvider
    {
        /// <summary>
        /// Gets or sets the select item function.
        /// </summary>
        Action<Object, bool> SelectItemFunc { get; set; }

        /// <summary>
        /// The items selected at present; change it with the methods below, not directly.
        /// </summary>
        IList<Object> SelectedItems { get; }

        /// <summary>
        /// Selects all.
        /// </summary>
        void SelectAll();

        /// <summary>
        /// Clears the selection.
        /// </summary>
        void ClearSelection();

        /// <summary>
        /// change the selection state.
        /// </summary>
        /// <param name="item">The item.</param>
        void ToggleSelection(Object item);

        /// <summary>
        /// Selects an item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="select">if set to <c>true</c> [select].</param>
        void SelectItem(Object item, Boolean select = true);

        /// <summary>
        /// Selects a range of items.
        /// </summary>
        /// <param name="startIndex">The start index.</param>
        /// <param name="endIndex">The end index.</param>
        /// <param name="select">if set to <c>true</c> [select].</param>
        void SelectRange(Int32 startIndex, Int32 endIndex, Boolean select = true);

        /// <summary>
        /// Selects the range.
        /// </summary>
        /// <param name="startItem">The start item.</param>
        /// <param name="endItem">The end item.</param>
        /// <param name="select">if set to <c>true</c> [select].</param>
        void SelectRange(Object startItem, Object endItem, Boolean select = true);

        /// <summary>
        /// Selects items.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="select">if set to <c>true</c> [select].</param>
        void SelectItems(IList<Object> items, Boolean select = true);
    }
}
