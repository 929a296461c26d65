// Stand-in for the Infragistics dock manager, written for this project from the calls its parts make.
using System;

namespace Infragistics.Windows.DockManager.Events
{
    /// <summary>
    /// Arguments of <see cref="ContentPane.Closed"/>.
    /// </summary>
    public class PaneClosedEventArgs : EventArgs
    {
    }
}
