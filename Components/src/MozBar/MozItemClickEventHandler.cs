using System;

namespace Components.MozBar {
    /// <summary>
    /// Delegate for when a MozItem is Clicked event 
    /// </summary>
    public delegate void MozItemClickEventHandler(object sender, MozItemClickEventArgs e);
}
