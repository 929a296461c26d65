// Stand-in for the Infragistics dock manager, written for this project from the calls its parts make.
using System.Windows.Controls;

namespace Infragistics.Windows.DockManager
{
    /// <summary>
    /// The document area of a <see cref="XamDockManager"/>: it holds the split pane of documents
    /// and fills the space the docked panes leave.
    /// </summary>
    public class DocumentContentHost : ContentControl
    {
    }
}
