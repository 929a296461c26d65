/*
 * A collection of cell elements that forms one grid row, with a background color that starts
 * transparent. The empty and sequence constructors both route to the array constructor, which adds
 * the cells in order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Data.Fields;
using Reports.NewDocumentReport.Elements.Collections;

namespace Reports.NewDocumentReport.Elements.Grids {
    public class Row : CollectionElement {

        public Row() : this(new IElement[0]) { }

        public Row(params IElement[] cells) {
            BgColor = Color.Transparent;
            AddRange(cells);
        }

        public Row(IEnumerable<IElement> cells)
            : this(cells.ToArray()) { }

        public Color BgColor { get; set; }
    }
}
