/*
 * Represents a block of whole worksheet rows between two rows, both included, spanning column 0
 * through Column.MaxIndex. The constructor orders the two rows into firstRow and lastRow, while
 * anchor keeps the row passed first. The class supplies the rows, edge cells and border lookups
 * that FullRange's shared logic relies on. It also handles row-specific containment, navigation,
 * projection and value setting. Indexes passed to its indexer and GetRowRange are relative to
 * firstRow, while column indexes stay absolute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet
{
    public class FullRowRange : FullRange
    {
        /// <summary>
        /// firstRow never has a higher index than lastRow after construction, and most members read
        /// the row span from these two fields.
        /// </summary>
        internal Row firstRow;
        internal Row lastRow;
        /// <summary>
        /// Keeps row1 from the two-row constructor even when that row ended up as lastRow.
        /// </summary>
        internal Row anchor;

        public FullRowRange(Row row) : this(row, row) { }

        internal override string LabelForSelection
        {
            get
            {
                // Builds a label from column A of the first row to the last column of the last
                // row, rather than the row-only form Label produces.
                return "A" + firstRow.Label + ":" + Worksheet.Columns[Spreadsheet.Column.MaxIndex].Label + lastRow.Label;
            }
        }

        internal override bool Contains(Range range)
        {
            // A cell block is contained when both of its corners are, because rows in between then
            // also fall inside the span.
            if (range is CellsRange)
            {
                CellsRange topLeftRange = (CellsRange)range;
                return base.Contains(topLeftRange.TopLeft) && base.Contains(topLeftRange.BottomRight);
            }
            if (range is FullRowRange)
            {
                FullRowRange fullRange = (FullRowRange)range;
                return ContainsRow(fullRange.firstRow) && ContainsRow(fullRange.lastRow);
            }

            return ContainsCompositeRange(range);
        }

        public FullRowRange(Row row1, Row row2)
        {
            // With equal indexes the else branch runs, and firstRow and lastRow both become that
            // one row.
            if (row1.Index < row2.Index)
            {
                firstRow = row1;
                lastRow = row2;
            }
            else
            {
                firstRow = row2;
                lastRow = row1;
            }
            anchor = row1;
        }

        public override int Row
        {
            get { return firstRow.Index; }
        }

        public override int Column
        {
            get { return 0; }
        }

        internal override SimpleRange ProjectedSimple(Worksheet worksheet, CellRelativeAddress diff)
        {
            // Only the row part of diff is applied, since the range always covers all columns. The
            // rows are looked up on the given worksheet, which may differ from this one.
            return new FullRowRange(worksheet.Rows[firstRow.Index + diff.Row], worksheet.Rows[lastRow.Index + diff.Row]);
        }

        internal override IEnumerable<PartialRowOrColumnRange> GetPartialRowOrColumnRanges(RowOrColumn rowOrColumn)
        {
            foreach (Row row in GetDimensions())
                yield return new PartialRowOrColumnRange(Worksheet, new CellAddress(row.Index, 0), 1000, rowOrColumn);
        }

        internal override void SetBorderNoUndo(Border border, BorderType borderType)
        {
            // For All, each of the four sides is set on every row with a separate SetBorder call.
            // The edge checks below run after this.
            if (borderType == BorderType.All)
            {
                foreach (Row row in GetRows())
                {
                    row.SetBorder(borders =>
                        {
                            borders.Left = border;
                        });
                    row.SetBorder(borders =>
                    {
                        borders.Right = border;
                    });
                    row.SetBorder(borders =>
                    {
                        borders.Top = border;
                    });
                    row.SetBorder(borders =>
                    {
                        borders.Bottom = border;
                    });
                }
            }
            // The top edge goes only on the first row and the bottom edge only on the last row.
            if ((borderType & BorderType.TopEdge) != 0)
                firstRow.SetBorder(borders =>
                {
                    borders.Top = border;
                });
            if ((borderType & BorderType.BottomEdge) != 0)
                lastRow.SetBorder(borders =>
                {
                    borders.Bottom = border;
                });

            // A row range has no left or right dimension, so these edges are set on each row's
            // cell at column 0 or at Column.MaxIndex.
            if ((borderType & BorderType.LeftEdge) != 0)
                foreach (Cell cell in GetLeftCells())
                    cell.SetBorder(border, BorderType.LeftEdge);
            if ((borderType & BorderType.RightEdge) != 0)
                foreach (Cell cell in GetRightCells())
                    cell.SetBorder(border, BorderType.RightEdge);
        }

        internal IEnumerable<Cell> GetLeftCells()
        {
            return GetRows().Select(c => Worksheet[c.Index, 0]);
        }

        internal IEnumerable<Cell> GetRightCells()
        {
            return GetRows().Select(c => Worksheet[c.Index, Spreadsheet.Column.MaxIndex]);
        }

        public override Cell TopLeft
        {
            get { return this.Worksheet[firstRow.Index, 0]; }
        }

        internal override RangeReference ToReference()
        {
            return new FullRowRangeReference(new AnchoredRowReference(firstRow, true), new AnchoredRowReference(lastRow, true));
        }

        public override int RowSpan
        {
            get { return lastRow.Index - firstRow.Index + 1; }
        }

        internal override IEnumerable<Dimension> GetDimensions()
        {
            for (int i = firstRow.Index; i <= lastRow.Index; i ++)
                yield return Worksheet.Rows[i];
        }

        internal override Dimension FirstDimension
        { get { return firstRow; } }

        internal override Dimension LastDimension
        { get { return lastRow; } }

        internal override IEnumerable<Border> GetBorders(BorderType borderType)
        {
            switch (borderType)
            {
                case BorderType.LeftEdge:
                    // Left and right edges are read from the edge cells of every row, matching
                    // where SetBorderNoUndo writes them.
                    return GetLeftCells().Select(c => c.GetActualBorder(borderType));
                case BorderType.RightEdge:
                    return GetRightCells().Select(c => c.GetActualBorder(borderType));
                case BorderType.TopEdge:
                    // Combines three sources: the first row's non-empty cells, the non-null
                    // column-level borders, and the first row's own top border. That last item may
                    // be null, so GetBorder can see a null among the distinct values.
                    IEnumerable<Border> b1 = firstRow.GetNonEmptyCells().Select(c => c.GetActualBorder(borderType));
                    IEnumerable<Border> b2 = this.GetNonEmptyColumns().Select(r => r.Borders == null ? null : r.Borders.GetBorder(borderType)).Where(b => b != null).Distinct();
                    return Enumerable.Concat(new[] { b1, b2, new[] { firstRow.Borders == null ? null : firstRow.Borders.GetBorder(borderType)}});
                case BorderType.BottomEdge:
                    IEnumerable<Border> b3 = lastRow.GetNonEmptyCells().Select(c => c.GetActualBorder(borderType));
                    IEnumerable<Border> b4 = this.GetNonEmptyRows().Select(r => r.Borders == null ? null : r.Borders.GetBorder(borderType)).Where(b => b != null).Distinct();
                    return Enumerable.Concat(new[] { b3, b4, new[] { lastRow.Borders == null ? null : lastRow.Borders.GetBorder(borderType) }});
                case BorderType.DiagonalDown:
                case BorderType.DiagonalUp:
                    // Diagonals can be set anywhere inside the range, so all non-empty cells plus
                    // row-level and column-level borders are gathered.
                    IEnumerable<Border> b5 = GetNonEmptyCells().Select(c => c.GetActualBorder(borderType));
                    IEnumerable<Border> b6 = this.GetNonEmptyRows().Select(r => r.Borders == null ? null : r.Borders.GetBorder(borderType)).Where(b => b != null).Distinct();
                    IEnumerable<Border> b7 = this.GetNonEmptyColumns().Select(r => r.Borders == null ? null : r.Borders.GetBorder(borderType)).Where(b => b != null).Distinct();
                    
                    return Enumerable.Concat(new[] { b5, b6, b7 });
                case BorderType.InsideHorizontal:
                case BorderType.InsideVertical:
                    throw new NotImplementedException();
                case BorderType.All:
                case BorderType.OutsideEdge:
                    throw new NotSupportedException();
                default:
                    throw new NotImplementedException();
            }
        }

        internal override Cell FirstCell
        {
            get
            {
                return firstRow[0];
            }
        }

        internal override bool Contains(CellAddress address)
        {
            // Only the row is checked, so any column index inside the row span matches. Unlike
            // Contains(Row), the worksheet is not compared.
            if (address.Row < FirstDimension.Index)
                return false;
            if (address.Row > LastDimension.Index)
                return false;
            return true;
        }

        internal bool Contains(Row row)
        {
            // A row from another worksheet is rejected even if its index falls inside the span.
            if (row.Worksheet != firstRow.Worksheet)
                return false;
            return row.Index >= firstRow.Index && row.Index <= lastRow.Index;
        }

        #region ISheetRange Members

        public override int ColumnSpan
        {
            get { return Spreadsheet.Column.MaxIndex + 1; }
        }

        internal bool Intersects(FullRowRange r)
        {
            // Closed-interval overlap test. Rows 2–5 and 5–8 intersect at row 5, while rows 2–4
            // and 5–8 do not.
            return (firstRow.Index <= r.firstRow.Index && r.firstRow.Index <= lastRow.Index)
                || (r.firstRow.Index <= firstRow.Index && firstRow.Index <= r.lastRow.Index);
        }

        #endregion

        public override bool IsFullRow
        {
            get
            {
                return true;
            }
        }

        public override bool IsFullColumn
        {
            get
            {
                return false;
            }
        }

        #region IRange Members

        internal override RangeAddress Address
        {
            get { return new RangeAddress(new CellAddress(firstRow.Index, 0), new CellAddress(lastRow.Index, Spreadsheet.Column.MaxIndex)); }
        }

        #endregion

		public override Cell this[int row, int column]
        {
			// The row argument is relative to firstRow and the column is absolute. On a range
			// starting at row 10, [2, 3] returns the sheet cell at row 12, column 3.
			get { return Worksheet[firstRow.Index + row, column]; }
        }

        internal override Cell GetNextCell(Cell cell, CellNavigationDirection direction)
        {
            switch (direction)
            {
                case CellNavigationDirection.Forward:
                    // Moving past the last column wraps to the next row. At the last row it goes
                    // back to the top left.
                    if (cell.Column.Index == ColumnSpan - 1)
                        if (cell.Row.Index == firstRow.Index + RowSpan - 1)
                            return Worksheet[firstRow.Index, 0];
                        else
                            return Worksheet[cell.Row.Index + 1, 0];
                    else
                        return Worksheet[cell.Row.Index, cell.Column.Index + 1];
                case CellNavigationDirection.Backward:
                    // Mirror of Forward: column 0 steps to the last column of the previous row,
                    // and column 0 of the first row wraps to the bottom-right cell.
                    if (cell.Column.Index == 0)
                        if (cell.Row.Index == firstRow.Index)
                            return Worksheet[firstRow.Index + RowSpan - 1, ColumnSpan - 1];
                        else
                            return Worksheet[cell.Row.Index - 1, ColumnSpan - 1];
                    else
                        return Worksheet[cell.Row.Index, cell.Column.Index - 1];
                default:
                    throw new NotSupportedException();
            }
        }

        internal override Range GetColumnRange(int index)
        {
            // Here index is an absolute column, and the result covers that column across every row
            // of the span.
            return new MultiCellsRange(Worksheet, new RangeAddress(new CellAddress(firstRow.Index, index), new CellAddress(lastRow.Index, index)));
        }

        internal override Range GetRowRange(int index)
        {
            // Here index is relative to firstRow, so 0 gives the first row of the span.
            return new FullRowRange(firstRow.Worksheet.Rows[firstRow.Index + index]);
        }

        internal override IEnumerable<Cell> GetAllCells()
        {
            // Row-major enumeration of every cell, creating cells through the worksheet indexer.
            // It yields RowSpan × (Column.MaxIndex + 1) items.
            for (int row = firstRow.Index; row <= lastRow.Index; row ++)
                for (int column = 0; column <= Spreadsheet.Column.MaxIndex; column ++)
                    yield return Worksheet[row, column];
        }

        internal override void SetCellValueNoUndo(CellProperty p, object value)
        {
            SetCellValueNoUndoForSelf(p, value);

            // A column whose own column-level value already equals the new value is skipped. For
            // every other column, existing non-volatile cells in the span's rows are written
            // directly, and absent cells are not created.
            foreach(Column column in Worksheet.Columns)
            {
                if (object.Equals(column.GetCellValue(p), value))
                    continue;
                foreach(Row row in GetRows())
                {
                    Cell cell = Worksheet.GetNonVolatileCell(row.Index, column.Index);
                    if (cell != null)
                        cell.SetCellValue(p, value);
                }
            }
        }

        internal override IEnumerable<Row> GetRows()
        {
            for (int i = firstRow.Index; i <= lastRow.Index; i ++)
                yield return Worksheet.Rows[i];
        }

        internal override IEnumerable<Column> GetColumns()
        {
            foreach (Column c in Worksheet.Columns)
                yield return c;
        }

        internal override Range Offseted(CellRelativeAddress address)
        {
            // Relies on Row plus int to shift both ends by the same row offset; the column part of
            // the offset is ignored.
            return new FullRowRange(firstRow + address.Row, lastRow + address.Row);
        }
    }
}
