using System;

namespace WPFComponents.Docking
{
    /// <summary>
    /// Specifies the areas within a <see cref="T:Viking.UI.Controls.DockingManager"/> that panes 
    /// may be docked.
    /// </summary>
    [Flags]
    public enum DockingAreas
    {
        /// <summary>
        /// Panel area default value.
        /// </summary>
        Default = 0,

        /// <summary>
        /// Pane may be docked in the top window area with other client panes.
        /// </summary>
        Top = 1,

        /// <summary>
        /// Pane may be docked in the bottom window area with other client panes.
        /// </summary>
        Bottom = 2,

        /// <summary>
        /// Pane may be docked in the left window area with other client panes.
        /// </summary>
        Left = 4,

        /// <summary>
        /// Pane may be docked in the right window area with other client panes.
        /// </summary>
        Right = 8,

        /// <summary>
        /// Pane may be docked in a floating window.
        /// </summary>
        Float = 16,

        /// <summary>
        /// Panel may be docked in the Document window area.
        /// </summary>
        Document = 32,

        /// <summary>
        /// Pane may be docked in any of the <see cref="T:Viking.UI.Controls.DockablePane"/>
        /// window areas.
        /// </summary>
        Dockable = Top | Bottom | Left | Right,

        /// <summary>
        /// Pane may be docked in any of the <see cref="T:Viking.UI.Controls.DockablePane"/> window
        /// areas. Otherwise, the pane may not be docked.
        /// </summary>
        All = Top | Bottom | Left | Right | Float | Document
    }
}
