using System;

namespace Components.MozBar {
    /// <summary>
    /// Arguments of the MozBarScrollClick event.
    /// No part reads or raises it yet, so it carries nothing.
    /// </summary>
    public class MozScrollEventArgs : EventArgs {
    }
}
