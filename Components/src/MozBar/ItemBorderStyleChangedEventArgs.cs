using System;

namespace Components.MozBar {
    /// <summary>
    /// Arguments of the MozItemBorderStyleChanged event.
    /// No part reads or raises it yet, so it carries nothing.
    /// </summary>
    public class ItemBorderStyleChangedEventArgs : EventArgs {
    }
}
