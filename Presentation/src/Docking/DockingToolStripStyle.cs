namespace Presentation.Docking
{
    /// <summary>
    /// Defines all kinds of drawing styles for tool strips
    /// </summary>
    public enum DockingToolStripStyle
    {
        /// <summary>
        /// Default is zero, so it is used when no style is chosen.
        /// </summary>
        Default,

        VisualStudio2003
    }
}
