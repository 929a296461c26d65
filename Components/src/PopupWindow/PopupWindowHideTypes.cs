using System;
namespace Components.PopupWindow {
    /// <summary>
    /// Types of hiding methods
    /// </summary>
    [Flags]
    public enum PopupWindowHideTypes {
        /// <summary>
        /// animate intervals 0 through 255 and then hide
        /// </summary>
        Fade = 1,
        /// <summary>
        /// Force hiding immediately 
        /// </summary>
        Force = 2,
        /// <summary>
        /// Hide if mouse pointer is not over
        /// </summary>
        IfNotHovering = 4,

        // Other names callers use for the same flags.
        Clip = Force,
        Cursor = Fade,
        Window = IfNotHovering
    }
}
