using System.Xml.Serialization;
using System.Drawing.Design;

namespace Components.MozBar {
    /// <summary>
    /// Specifies all the possible element that should be drawn with 
    /// a color associated with them.
    /// </summary>
    public enum MozItemColor {
        /// <summary>
        /// Backgound of the MozItem
        /// </summary>
        Background,
        /// <summary>
        /// Border beneath the MozItem, if any. This depends on the MozItem's BolderStyle property 
        /// as well. If the BorderStyle property is set to MozItemBorderStyle.None, then
        /// this property is ignored.
        /// </summary>
        Border,
        /// <summary>
        /// Text of the MozItem
        /// </summary>
        Text,
        /// <summary>
        /// Color of the MozItem when it has focus. Whether or not a MozItem has focus is determined
        /// by the MozItem's Selected property.
        /// </summary>
        FocusBackground,
        /// <summary>
        /// Color of the border of the MozItem when it has focus. Whether or not a border is
        /// drawn at all, however, is determined by the MozItem's BorderStyle.  If the BorderStyle
        /// property is set to MozItemBorderStyle.None, the none of the MozItem's border coloring is
        /// drawn.
        /// </summary>
        FocusBorder,
        /// <summary>
        /// Color of the MozItem when it is selected. Whether or not a MozItem is selected is
        /// determined by the MozItem's Selected property.
        /// </summary>
        SelectedBackground,
        /// <summary>
        /// Color of the border of the MozItem when it is selected. Whether or not a border is
        /// drawn at all, however, is determined by the MozItem's BorderStyle.  If the BorderStyle
        /// property is set to MozItemBorderStyle.None, the none of the MozItem's border coloring is
        /// drawn.
        /// </summary>
        SelectedBorder,
        /// <summary>
        /// Color of the divider on divider MozItems, which are MozItems that have their 
        /// ItemStyle property set to MozItemStyle.Divider.
        /// </summary>
        Divider,
        /// <summary>
        /// Text color used when the item is in the Selected state.
        /// </summary>
        SelectedText,
        /// <summary>
        /// Text color used when the item is in the Focus (hover) state.
        /// </summary>
        FocusText
    };
}
