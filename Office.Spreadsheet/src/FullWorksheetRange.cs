/*
 * Stands for every cell of one worksheet. Rather than walking every possible cell, it works on
 * what the worksheet stores: its existing cells, rows and columns. Sizes are changed through the
 * worksheet's defaults, and styles and borders are changed through one full-column range covering
 * all columns. Containment is always true, and offsetting or projecting returns this same
 * instance. Navigation moves along a row, then down, over the fixed maximum indexes and wraps at
 * the corners.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using Office.Spreadsheet.Expressions;
using System.Linq;

namespace Office.Spreadsheet
{
    /// <summary>
    /// Represents the range covering the whole worksheet.
    /// </summary>
    internal sealed class FullWorksheetRange : SimpleRange
    {
        /// <summary>
        /// Set once at construction; every member reads cells, rows and columns from it.
        /// </summary>
        private readonly Worksheet _worksheet;

        public FullWorksheetRange(Worksheet worksheet)
        {
            this._worksheet = worksheet;
        }

        internal override IEnumerable<SimpleRange> GetSimpleRanges()
        {
            // The range is its own single simple part.
            yield return this;
        }

        public override Cell TopLeft
        {
            get { return this.Worksheet[0, 0]; }
        }

        internal override bool Contains(Range range)
        {
            // Any range counts as contained; its worksheet is not checked.
            return true;
        }

        internal override void CopyFromImp(CellAddress sourceTopLeft, IEnumerable<SimpleRange> sources, PasteInfo pasteInfo)
        {
            // Clearing comes first. If a ClearDimension function is given, every stored row and
            // column is cleared, then every stored cell. After that each source's non-empty rows,
            // columns and cells are copied to the same index or address here. Nothing from the old
            // content outside the sources survives.
            RangeFunction functions = pasteInfo.Functions;
            if (functions.ClearDimension != null)
            {
                foreach (Row r in Worksheet.Rows)
                {
                    functions.ClearDimension(r);
                }
                foreach (Column c in Worksheet.Columns)
                {
                    functions.ClearDimension(c);
                }
            }
            foreach (Cell cell in GetNonEmptyCells())
            {
                functions.ClearCell(cell);
            }
            foreach (SimpleRange sourceRange in sources)
            {
                foreach (Row row in sourceRange.GetNonEmptyRows())
                {
                    functions.CopyRowcolumnFunction(row, Worksheet.Rows[row.Index]);
                }
                foreach (Column column in sourceRange.GetNonEmptyColumns())
                {
                    functions.CopyRowcolumnFunction(column, Worksheet.Columns[column.Index]);
                }
                foreach (Cell sourceCell in sourceRange.GetNonEmptyCells())
                {
                    functions.CopyFunction(sourceCell, Worksheet[sourceCell.Address], pasteInfo);
                }
            }
        }

        internal override bool IsSingleCell
        {
            get { return false; }
        }

        internal override Range GetColumnRange(int index)
        {
            return new FullColumnRange(this.Worksheet.Columns[index]);
        }

        internal override Range GetRowRange(int index)
        {
            return new FullRowRange(this.Worksheet.Rows[index]);
        }

        public override Cell this[int row, int column]
        {
            get { return this.Worksheet[row, column]; }
        }

        internal override RangeAddress Address
        {
            // Spans index 0 through the maximum row and column indexes.
            get { return new RangeAddress(new CellAddress(0, 0), new CellAddress(Spreadsheet.Row.MaxIndex, Spreadsheet.Column.MaxIndex)); }
        }

        internal override Cell FirstCell
        {
            get { return this.TopLeft; }
        }

        public override int RowSpan
        {
            get { return Spreadsheet.Row.MaxSpan; }
        }

        public override int ColumnSpan
        {
            get { return 16384; }
        }

        public override bool IsFullRow
        {
            get { return true; }
        }

        public override bool IsFullColumn
        {
            get { return true; }
        }

        internal override void SetCellValueNoUndo(CellProperty p, object value)
        {
            // Writes the value to every stored cell, and also to every stored column and row
            // object.
            foreach (Cell c in Worksheet.GetCells())
            {
                c.SetCellValue(p, value);
            }
            foreach (Column c in Worksheet.Columns)
            {
                c.SetCellValue(p, value);
            }
            foreach (Row r in Worksheet.Rows)
            {
                r.SetCellValue(p, value);
            }
        }

        public override Worksheet Worksheet
        {
            get { return this._worksheet; }
        }

        public override string Label
        {
            get { return "1:1048576"; }
        }

        internal override object GetFirstCellValue(CellProperty p)
        {
            throw new System.NotImplementedException();
        }

        internal override StyleRecord GetStyleRecord()
        {
            throw new System.NotImplementedException();
        }

        internal override object GetCellValue(CellProperty p, out bool uniform)
        {
            // Reports null and non-uniform without examining any cell.
            uniform = false;
            return null;
        }

        internal override void SetBorderNoUndo(Border border, BorderType borderType)
        {
            // Borders go through a single full-column range from column 0 to the last column
            // index.
            FullColumnRange r = new FullColumnRange(this.Worksheet.Columns[0], this.Worksheet.Columns[Spreadsheet.Column.MaxIndex]);
            r.SetBorderNoUndo(border, borderType);
        }

        internal override void SetColumnsWidthNoUndo(double value)
        {
            // Sets the default width, then clears each column's own width so every column uses the
            // default. The loop walks a copy of the columns, not the live collection.
            this.Worksheet.DefaultColumnWidth = value;
            List<Column> columns = new List<Column>(this.Worksheet.Columns);
            foreach (Column c in columns)
            {
                c.Width = null;
            }
        }

        internal override void SetRowsHeightNoUndo(double value)
        {
            // Works the same way for rows: it sets the default height and clears each row's own
            // height, walking a copy of the rows.
            this.Worksheet.DefaultRowHeight = value;
            List<Row> rows = new List<Row>(this.Worksheet.Rows);
            foreach (Row r in rows)
            {
                r.Height = null;
            }
        }

        internal override Border GetBorder(BorderType borderType, out bool uniform)
        {
            throw new System.NotImplementedException();
        }

        internal override IEnumerable<Cell> GetNonEmptyCells()
        {
            // Here the "non-empty" cells are all the cells the worksheet stores.
            return Worksheet.GetCells();
        }

        internal override IEnumerable<PartialRowOrColumnRange> GetPartialRowOrColumnRanges(RowOrColumn c)
        {
            throw new System.NotImplementedException();
        }

        internal override bool Contains(CellAddress address)
        {
            // Every address counts as inside the range.
            return true;
        }

        internal override void SetStyleNoUndo(CellStyle s)
        {
            // The style is applied the same way as borders, through one range spanning all
            // columns.
            var r = new FullColumnRange(Worksheet.Columns[0], Worksheet.Columns[Spreadsheet.Column.MaxIndex]);
            r.SetStyleNoUndo(s);
        }

        internal override Cell GetNextCell(Cell cell, CellNavigationDirection direction)
        {
            var cur = direction;
            switch (cur)
            {
                case CellNavigationDirection.Forward:
                    // Forward moves right by the cell's column span, so a merged cell is skipped
                    // whole. At the last column it moves down by the row span but stays in the
                    // same column. A cell in the last column at row 5 with RowSpan 1 moves to row
                    // 6 in that column. Past the last row, it wraps to cell [0, 0].
                    if (cell.Column.Index + cell.ColumnSpan <= Spreadsheet.Column.MaxIndex)
                    {
                        return this.Worksheet[cell.Row.Index, cell.Column.Index + cell.ColumnSpan];
                    }
                    else if (cell.Row.Index + cell.RowSpan <= Spreadsheet.Row.MaxIndex)
                    {
                        return this.Worksheet[cell.Row.Index + cell.RowSpan, cell.Column.Index];
                    }
                    else
                    {
                        return this.Worksheet[0, 0];
                    }
                case CellNavigationDirection.Backward:
                    // Backward moves one column left, or at column 0 one row up, or at [0, 0]
                    // wraps to the bottom-right corner.
                    if (cell.Column.Index > 0)
                    {
                        return this.Worksheet[cell.Row.Index, cell.Column.Index - 1];
                    }
                    else if (cell.Row.Index > 0)
                    {
                        return this.Worksheet[cell.Row.Index - 1, cell.Column.Index];
                    }
                    else
                    {
                        return this.Worksheet[Spreadsheet.Row.MaxIndex, Spreadsheet.Column.MaxIndex];
                    }
                default:
                    throw new System.NotSupportedException();
            }
        }

        internal override RangeReference ToReference()
        {
            throw new System.NotImplementedException();
        }

        internal override System.Windows.Documents.FlowDocument ToFlowDocument(string columnSeparator)
        {
            MultiCellsRange val = this.toMultiCellsRange();
            return val.ToFlowDocument(columnSeparator);
        }

        private MultiCellsRange toMultiCellsRange()
        {
            // The box starts at FirstCell, which is [0, 0], so its minimum is always row 0 and
            // column 0, and it grows over the stored cells. Stored cells at (3, 2) and (7, 5) give
            // [0, 0] to [7, 5].
            int minRow = FirstCell.Row.Index;
            int maxRow = minRow;
            int minColumn = FirstCell.Column.Index;
            int maxColumn = minColumn;
            foreach (Cell c in GetNonEmptyCells())
            {
                minRow = System.Math.Min(minRow, c.Row.Index);
                maxRow = System.Math.Max(maxRow, c.Row.Index);
                minColumn = System.Math.Min(minColumn, c.Column.Index);
                maxColumn = System.Math.Max(maxColumn, c.Column.Index);
            }
            return new MultiCellsRange(this.Worksheet[minRow, minColumn], this.Worksheet[maxRow, maxColumn]);
        }

        internal override IEnumerable<Cell> GetAllCells()
        {
            throw new System.NotSupportedException();
        }

        internal override Range Offseted(CellRelativeAddress address)
        {
            // Shifting the whole worksheet still covers the whole worksheet, so the same instance
            // is returned.
            return this;
        }

        internal override IEnumerable<Column> GetColumns()
        {
            // Both column queries return the worksheet's stored columns.
            return this.Worksheet.Columns;
        }

        internal override IEnumerable<Column> GetNonEmptyColumns()
        {
            return this.Worksheet.Columns;
        }

        internal override IEnumerable<Row> GetRows()
        {
            throw new System.NotSupportedException();
        }

        internal override IEnumerable<Row> GetNonEmptyRows()
        {
            // Returns the worksheet's stored rows.
            return this.Worksheet.Rows;
        }

        internal override SimpleRange ProjectedSimple(Worksheet worksheet, CellRelativeAddress diff)
        {
            // The worksheet and diff arguments are ignored, and this same instance is returned.
            return this;
        }
    }
}
