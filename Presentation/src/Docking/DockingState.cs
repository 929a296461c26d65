namespace Presentation.Docking
{
    /// <summary>
    /// Defines all kinds of docking states of a DockablePane
    /// </summary>
    public enum DockingState
    {
        /// <summary>
        /// NotSet is the default value, zero, for an uninitialized DockingState field.
        /// </summary>
        NotSet,

        Unknown,

        Document,

        Float,

        DockTop,

        DockLeft,

        DockBottom,

        DockRight,

        /// <summary>
        /// Auto-hide variants are distinct members, not flags combined with the dock sides.
        /// </summary>
        DockTopAutoHide,

        DockLeftAutoHide,

        DockBottomAutoHide,

        DockRightAutoHide,

        Hidden
    }
}
