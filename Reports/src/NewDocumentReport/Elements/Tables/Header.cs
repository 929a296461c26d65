/*
 * A table column header that wraps content with a width, an alignment and a padding flag. The
 * shorter constructors default the width to 0 and the alignment to Left, and NoPadding starts
 * false.
 */
using System;
using Reports.NewDocumentReport.Elements.Content;

namespace Reports.NewDocumentReport.Elements.Tables {
    public class Header : ContentElement {
        public CellAlignment Alignment { get; set; }
        public Boolean NoPadding { get; set; }
        public Double Width { get; set; }

        public Header(IElement content) : this(content, 0) { }
        public Header(IElement content, Double width) : this(content, width, CellAlignment.Left) { }
        public Header(IElement content, Double width, CellAlignment alignment) : base(content) {
            Width = width;
            Alignment = alignment;
        }
    }
}
