/*
 * Names a pane's docking position: unset, unknown, document, floating, four docked sides, four
 * auto-hide sides, or hidden.
 */
namespace WPFComponents.Docking
{
    public enum DockingState
    {
        NotSet = 0,
        Unknown,
        Document,
        Float,
        DockTop,
        DockLeft,
        DockBottom,
        DockRight,
        DockTopAutoHide,
        DockLeftAutoHide,
        DockBottomAutoHide,
        DockRightAutoHide,
        Hidden
    }
}
