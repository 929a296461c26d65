/*
 * Stores a table's style, range and display options and picks the table style element that applies
 * to a given cell. GetElementFor tests elements in a fixed order. It returns the first one that is
 * set, has a style record and passes the caller's predicate, falling back to the whole-table
 * element or null.
 */
using System;

namespace Office.Spreadsheet {
    class TableLayoutInfo {
        public TableStyle Style { get; set; }
        public RangeAddress Range { get; set; }
        public bool ShowFirstColumn { get; set; }
        public bool ShowLastColumn { get; set; }
        public int HeaderRowCount { get; set; }
        public int TotalsRowCount { get; set; }
        public bool ShowRowStripes { get; set; }
        public bool ShowColumnStripes { get; set; }
        public TableLayoutInfo(TableStyle style, RangeAddress range, bool showFirstColumn, bool showLastColumn,
            int headerRowCount, int totalsRowCount, bool showRowStripes, bool showColumnStripes) {
            Style = style;
            Range = range;
            ShowFirstColumn = showFirstColumn;
            ShowLastColumn = showLastColumn;
            HeaderRowCount = headerRowCount;
            TotalsRowCount = totalsRowCount;
            ShowRowStripes = showRowStripes;
            ShowColumnStripes = showColumnStripes;
        }
        /// <summary>
        /// The order is: first and last header corners, header rows, totals rows, first column,
        /// last column, row stripes, column stripes, whole table. The first and last column checks
        /// also need ShowFirstColumn or ShowLastColumn, and the stripes need ShowRowStripes or
        /// ShowColumnStripes. A null Style returns null at once.
        /// </summary>
        public TableStyleElement GetElementFor(CellAddress cell, Predicate<DifferentialStyleRecord> predicate) {
            if (Style == null) return null;
            Predicate<TableStyleElement> prediate = r => r != null && r.StyleRecord != null && predicate(r.StyleRecord);
            var relativeAddress = cell - Range.TopLeft;
            // Corner checks use row 0 of the range and apply only when HeaderRowCount is above zero.
            if (HeaderRowCount > 0 && prediate(Style.FirstHeaderCell) && relativeAddress.Equals(new CellRelativeAddress(0, 0)))
                return Style.FirstHeaderCell;
            else if (HeaderRowCount > 0 && prediate(Style.LastHeaderCell) && relativeAddress.Equals(new CellRelativeAddress(0, Range.ColumnSpan - 1)))
                return Style.LastHeaderCell;
            else {
                var topleft = Range.TopLeft;
                var firstRow = topleft.Row;
                var firstCol = topleft.Column;
                // Header rows are the first HeaderRowCount rows of the range, and totals rows the
                // last TotalsRowCount. Take a range starting at row 5 with RowSpan 10 and both
                // counts 1: row 5 is a header, and rows from 5 + 10 - 1 = 14 on are totals.
                if (prediate(Style.HeaderRow) && cell.Row >= firstRow && cell.Row < firstRow + HeaderRowCount)
                    return Style.HeaderRow;

                else if (prediate(Style.TotalRow) && cell.Row >= (firstRow + Range.RowSpan) - TotalsRowCount) {
                    return Style.TotalRow;
                }
                else if (ShowFirstColumn && prediate(Style.FirstColumn) && cell.Column == Range.TopLeft.Column)
                    return Style.FirstColumn;
                else if (ShowLastColumn && prediate(Style.LastColumn) && cell.Column == Range.TopLeft.Column + Range.ColumnSpan - 1)
                    return Style.LastColumn;
                int firstRowStripeSize = prediate(Style.FirstRowStripe) ? Style.FirstRowStripe.Size : 1;
                int secondRowStripeSize = prediate(Style.SecondRowStripe) ? Style.SecondRowStripe.Size : 1;
                if (ShowRowStripes && prediate(Style.FirstRowStripe)) {
                    // Stripes count from the first row after the headers. Take firstRow 10,
                    // HeaderRowCount 1 and stripe sizes 1 and 2. Row 13 gives 13 - 10 - 1 = 2, and
                    // 2 % 3 = 2 is not below 1, so it falls to the second stripe. Row 14 gives 3 %
                    // 3 = 0 and takes the first. A stripe that fails the predicate counts as size
                    // 1.
                    var xx = cell.Row - firstRow - HeaderRowCount;
                    xx = xx % (firstRowStripeSize + secondRowStripeSize);
                    if (xx < firstRowStripeSize)
                        return Style.FirstRowStripe;
                }
                // This line is reached for rows outside the first band, or when the first stripe
                // fails the predicate. Such a row gets the second stripe if that stripe qualifies;
                // if not, column stripes are tried next.
                if (ShowRowStripes && prediate(Style.SecondRowStripe))
                    return Style.SecondRowStripe;
                int firstColStripeSize = prediate(Style.FirstColumnStripe) ? Style.FirstColumnStripe.Size : 1;
                int secondColumnStripeSize = prediate(Style.SecondColumnStripe) ? Style.SecondColumnStripe.Size : 1;
                if (ShowColumnStripes && prediate(Style.FirstColumnStripe)) {
                    // Column stripes count from the range's first column. With both sizes 1,
                    // offsets 0, 2 and 4 take the first stripe, and 1 and 3 fall to the second.
                    var xx = cell.Column - firstCol;
                    xx = xx % (firstColStripeSize + secondColumnStripeSize);
                    if (xx < firstColStripeSize)
                        return Style.FirstColumnStripe;
                }
                if (ShowColumnStripes && prediate(Style.SecondColumnStripe))
                    return Style.SecondColumnStripe;
                if (prediate(Style.WholeTable))
                    return Style.WholeTable;
                else return null;
            }
        }
    }
}
