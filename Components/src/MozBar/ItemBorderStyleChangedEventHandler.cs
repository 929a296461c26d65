using System;

namespace Components.MozBar {
    /// <summary>
    /// Delegate for the MozItemMozItemBorderStyleChanged event.
    /// </summary>
    public delegate void ItemBorderStyleChangedEventHandler(object sender, ItemBorderStyleChangedEventArgs e);
}
