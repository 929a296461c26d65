/*
 * Wraps one content element with a background color set at construction. Callers assign the
 * per-side border settings, margin and padding afterwards.
 */
using System.Drawing;

namespace Reports.NewDocumentReport.Elements.Content
{
    public class Border : ContentElement
    {
        public Border(Color background, IElement content)
            : base(content)
        {
            Background = background;
        }

        public BorderInfo Top { get; set; }
        public BorderInfo Right { get; set; }
        public BorderInfo Bottom { get; set; }
        public BorderInfo Left { get; set; }
        public int Margin { get; set; }
        public int Padding { get; set; }
        public Color Background { get; set; }
    }
}
