using System.Xml.Serialization;
using System.Drawing.Design;

namespace Components.MozBar {
    /// <summary>
    /// Specifies which mouse button activates the Click, etc. Events of a MozItem.
    /// </summary>
    public enum MozSelectButton {
        /// <summary>
        /// Any mouse button will activate the Click, etc. Events.
        /// </summary>
        Any,
        /// <summary>
        /// Just the left or primary mouse button will activate Click, etc.
        /// Events.
        /// </summary>
        Left,
        /// <summary>
        /// Just the middle wheel mouse button will activate Click, etc.
        /// Events.
        /// </summary>
        Middle,
        /// <summary>
        /// Just the right or secondary mouse button will activate Click, etc.
        /// Events.
        /// </summary>
        Right
    };
}
