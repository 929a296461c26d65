using System;

namespace Components.MozBar {
    /// <summary>
    /// Delegate for MozItem events
    /// </summary>
    public delegate void MozItemEventHandler(object sender, MozItemEventArgs e);
}
