/*
 * Derives edge slices of a cell range and reverses navigation directions. GetSlice returns a
 * one-column or one-row range on the named side of the input, on the same worksheet. GetOpposite
 * swaps Left with Right and Up with Down. Any other direction value makes either method throw
 * NotSupportedException.
 */
using System;

namespace Office.Spreadsheet {
    class CellsRangeOperations {
        /// <summary>
        /// Take a range at row 2, column 3 with RowSpan 4 and ColumnSpan 2. Right gives column 3 +
        /// 2 - 1 = 4 over rows 2 to 5, and Down gives row 5 over columns 3 to 4.
        /// </summary>
        public static CellsRange GetSlice(CellsRange This, Office.Spreadsheet.NavigationDirection direction) {
            switch (direction) {
                case NavigationDirection.Left: return CellsRange.Create(This.Worksheet, new RangeAddress(new CellAddress(This.Row, This.Column), new CellAddress(This.Row + This.RowSpan - 1, This.Column)));
                case NavigationDirection.Right: return CellsRange.Create(This.Worksheet, new RangeAddress(new CellAddress(This.Row, This.Column + This.ColumnSpan - 1), new CellAddress(This.Row + This.RowSpan - 1, This.Column + This.ColumnSpan - 1)));
                case NavigationDirection.Up: return CellsRange.Create(This.Worksheet, new RangeAddress(new CellAddress(This.Row, This.Column), new CellAddress(This.Row, This.Column + This.ColumnSpan - 1)));
                case NavigationDirection.Down: return CellsRange.Create(This.Worksheet, new RangeAddress(new CellAddress(This.Row + This.RowSpan - 1, This.Column), new CellAddress(This.Row + This.RowSpan - 1, This.Column + This.ColumnSpan - 1)));
                default: throw new NotSupportedException();
            }
        }

        public static NavigationDirection GetOpposite(NavigationDirection dir) {
            switch (dir) {
                case NavigationDirection.Down: return NavigationDirection.Up;
                case NavigationDirection.Left: return NavigationDirection.Right;
                case NavigationDirection.Right: return NavigationDirection.Left;
                case NavigationDirection.Up: return NavigationDirection.Down;
                default: throw new NotSupportedException();
            }
        }
    }
}
