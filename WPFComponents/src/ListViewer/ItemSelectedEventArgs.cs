/*
 * Carries the object picked in a selection event; only the constructor sets SelectedItem.
 */
using System;

namespace WPFComponents.ListViewer
{
    public class ItemSelectedEventArgs : EventArgs
    {
        public object SelectedItem { get; private set; }

        public ItemSelectedEventArgs(object selectedItem)
        {
            this.SelectedItem = selectedItem;
        }
    }
}
