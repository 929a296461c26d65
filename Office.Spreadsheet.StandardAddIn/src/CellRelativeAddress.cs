/*
 * Holds a row and column offset; Diff subtracts r2's RowIndex and ColumnIndex from r1's, so rows 5
 * and 3 give Row 2.
 */
using Office.Spreadsheet.Extensibility;

namespace Office.Spreadsheet.StandardAddIn {
    internal struct CellRelativeAddress {
        public int Row { get; set; }
        public int Column { get; set; }

        static public CellRelativeAddress Diff(IRange r1, IRange r2) {
            return new CellRelativeAddress() { Row = r1.RowIndex - r2.RowIndex, Column = r1.ColumnIndex - r2.ColumnIndex };
        }
    }
}
