/*
 * Reshapes a paste target to match a whole-column or whole-row source. A full-column source on a
 * cell range whose top row index is 0 becomes full columns over the target's width. E.g. a
 * two-column target starting at column index 2 gives columns 2 to 3. Rows work the same way with
 * column index 0. A cell range starting elsewhere throws, and other pairings return the target
 * unchanged.
 */
using System;
using Office.Core;

namespace Office.Spreadsheet
{
    internal static class PasteManager
    {
        public static Range GetPasteTarget(Range source, Range target)
        {
            if(source is FullColumnRange)
            {
                if(target is FullColumnRange)
                    return target;
                if(target is CellsRange)
                {
                    var cRange = (CellsRange)target;
                    if(cRange.TopLeft.Row.Index != 0)
                        throw new ApplicationException("problem");

                    return new FullColumnRange(
                                target.Worksheet.Columns[cRange.TopLeft.Column.Index],
                                target.Worksheet.Columns[cRange.TopLeft.Column.Index + target.ColumnSpan - 1]);
                }
            }
            else if(source is FullRowRange)
            {
                if(target is FullRowRange)
                    return target;
                if(target is CellsRange)
                {
                    var cRange = (CellsRange)target;
                    if(cRange.TopLeft.Column.Index != 0)
                        throw new ApplicationException("problem");

                    return new FullRowRange(
                                target.Worksheet.Rows[cRange.TopLeft.Row.Index],
                                target.Worksheet.Rows[cRange.TopLeft.Row.Index + target.RowSpan - 1]);
                }
            }
            return target;
        }
    }
}
