/*
 * Holds relative column widths, such as .4 and .6, and optional alignment codes, which start as an
 * empty array rather than null.
 */
using System;

namespace Reports.NewDocumentReport.Elements.Grids {
    public class ColumnDefs {
        public Double[] Widths { get; private set; }
        public String[] Aligns { get; set; }

        public ColumnDefs(params Double[] widths) {
            Widths = widths;
            Aligns = new String[0];
        }
    }
}
