using System;
using System.Collections.Generic;
using WPFComponents.ViewModels;

namespace WPFComponents.Utils
{
    /// <summary>
    /// Raised when a context menu opens: CurrentItem is the row or node under the mouse, and the
    /// handlers fill MenuItems, or replace it, with the entries to show.
    /// </summary>
    public class MenuEventArgs : EventArgs
    {
        public MenuEventArgs(object currentItem)
        {
            CurrentItem = currentItem;
            MenuItems = new List<ContextMenuItemVM>();
        }

        public object CurrentItem { get; private set; }

        public IList<ContextMenuItemVM> MenuItems { get; set; }
    }
}
