using System;

namespace Components.MozBar {
    /// <summary>
    /// Delegate for the MozBarScrollClick event
    /// </summary>
    public delegate void MozScrollEventHandler(object sender, MozScrollEventArgs e);
}
