/*
 * Text in a smaller, dark grey style: after the base constructor runs, both constructors set size
 * 9 and the color with ARGB values 64, 64, 64.
 */
using System;
using System.Drawing;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Content;
using Data.Fields;

namespace Reports.NewDocumentReport.Elements {
    public class Small : StringElement {
        private readonly Color _darkGrey = Color.FromArgb(64, 64, 64);
        public Small(ISingleField field) : base(field){
            Color = _darkGrey;
            Size = 9;
        }

        public Small(String content) : base(content) {
            Color = _darkGrey;
            Size = 9;
        }
    }
}
