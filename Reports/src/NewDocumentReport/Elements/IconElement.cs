/*
 * Wraps content with a reference to an icon by id and says where the icon sits relative to that
 * content. Unless these are set later, the icon goes on the left, the background is transparent
 * and IconWidth is 10.
 */
using System.Drawing;
using Reports.NewDocumentReport.Elements.Content;

namespace Reports.NewDocumentReport.Elements {
    public class IconElement : ContentElement {
        public enum PositionType {
            Left,
            Right,
            TopLeft
        }

        public string IconId { get; set; }
        public PositionType Position { get; set; }
        public Color BackColor { get; set; }
        public int IconWidth { get; set; }

        public IconElement(IElement content, string iconId) : this(content, iconId, PositionType.Left) { }

        public IconElement(IElement content, string iconId, PositionType position) : base(content) {
            IconId = iconId;
            Position = position;
            BackColor = Color.Transparent;
            IconWidth = 10;
        }
    }
}
