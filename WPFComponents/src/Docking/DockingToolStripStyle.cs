/*
 * Selects the tool strip style; Default is zero and VisualStudio2003 is one.
 */
namespace WPFComponents.Docking
{
    public enum DockingToolStripStyle
    {
        Default = 0,
        VisualStudio2003
    }
}
