using System;

namespace Components.MozBar {
    /// <summary>
    /// Arguments of MozItem events.
    /// No part reads or raises it yet, so it carries nothing.
    /// </summary>
    public class MozItemEventArgs : EventArgs {
    }
}
