using System.Xml.Serialization;
using System.Drawing.Design;

namespace Components.MozBar {
    /// <summary>
    /// Specifies how a MozItem should be drawn
    /// </summary>
    public enum MozItemStyle {
        /// <summary>
        /// Item should contain just text. 
        /// </summary>
        Text,
        /// <summary>
        /// Item should contain just a picture. It is still important
        /// to set the Text property to something, however, as this will
        /// appear as a tooltip when the mouse passes over the MozItem. If
        /// the Text property has not been set, the Text property from the
        /// Menu or SubMenu list that the MozItem belongs to will be used.
        /// </summary>
        Picture,
        /// <summary>
        /// Item should contain text and a picture. The alignment of the
        /// text and the picture depend on the value of the PictureAlign
        /// and TextAlign properites.
        /// </summary>
        TextAndPicture,
        /// <summary>
        /// Item is drawn as a divider. Divider items consiste of a
        /// horizontal line and cannot be given a Click event. They are
        /// useful for visually grouping different MozItems.
        /// </summary>
        Divider
    };
}
