using System;

namespace Components.NamedValues {
    /// <summary>
    /// Handler for a NamedLink clicked event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void NamedLinkClickedDelegate(object sender, EventArgs e);
}
