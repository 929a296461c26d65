// Stand-in for the Infragistics dock manager, written for this project from the calls its parts make.
namespace Infragistics.Windows.DockManager
{
    /// <summary>
    /// Where a split pane of <see cref="XamDockManager.Panes"/> starts.
    /// </summary>
    public enum InitialPaneLocation
    {
        DockedLeft,
        DockedTop,
        DockedRight,
        DockedBottom,
        DockableFloating,
        FloatingOnly
    }
}
