using System;

namespace Components.MozBar {
    /// <summary>
    /// Arguments of the MozItemColorChanged event.
    /// No part reads or raises it yet, so it carries nothing.
    /// </summary>
    public class ItemColorChangedEventArgs : EventArgs {
    }
}
