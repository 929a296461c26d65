using System;

namespace Components.MozBar {
    /// <summary>
    /// Arguments of the MozItem Click event.
    /// No part reads or raises it yet, so it carries nothing.
    /// </summary>
    public class MozItemClickEventArgs : EventArgs {
    }
}
