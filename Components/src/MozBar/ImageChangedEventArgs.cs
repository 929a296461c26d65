using System;

namespace Components.MozBar {
    /// <summary>
    /// Arguments of the MozItemImageChanged event.
    /// No part reads or raises it yet, so it carries nothing.
    /// </summary>
    public class ImageChangedEventArgs : EventArgs {
    }
}
