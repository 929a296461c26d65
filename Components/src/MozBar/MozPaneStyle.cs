using System.Xml.Serialization;
using System.Drawing.Design;

namespace Components.MozBar
{
    /// <summary>
    /// Specifies whether the text should be drawn from layed
    /// out horizontally or vertically when drawing the top Menu
    /// of a MozBar control.
    /// </summary>

    public enum MozPaneStyle {
        /// <summary>
        /// Text is drawn either bottom up or top down (left to right).
        /// </summary>
        Vertical,
        /// <summary>
        /// Text is drawn left to right, but the text will be rotated 90 degrees.
        /// </summary>
        Horizontal
    }  
}
