using System.Xml.Serialization;
using System.Drawing.Design;

namespace Components.MozBar {
    /// <summary>
    /// Specifies the state a MozItem is in.
    /// </summary>
    public enum MozItemState {
        /// <summary>
        /// The MozItem is in its normal, unselected, unhooverered-over state.
        /// </summary>
        Normal = 0,
        /// <summary>
        /// The MozItem is in the wile hoovering over it with the mouse, but not clicking it.
        /// </summary>
        Focus = 1,
        /// <summary>
        /// The MozItem has been clicked on.
        /// </summary>
        Selected = 2
    }
    
}
