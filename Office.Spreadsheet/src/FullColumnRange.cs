/*
 * Represents a range made of whole columns, running from row 0 to the sheet's last row between
 * firstColumn and lastColumn. The constructor orders the two columns so the first index is never
 * above the last, and every address, cell, span and border query is derived from that pair. Border
 * setting mostly writes to column-level borders, then patches non-empty cells whose own or row
 * borders would otherwise override them. Rows are never narrowed: containment, offsets and
 * projection look only at column indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Office.Spreadsheet.Expressions;



namespace Office.Spreadsheet {
	public class FullColumnRange : FullRange {




		/// <summary>
		/// Passing the same column twice makes first and last equal, so ColumnSpan is 1.
		/// </summary>
		public FullColumnRange (Column column) : this (column, column) {

		}


		/// <summary>
		/// For columns B through D this is "B1:D" followed by the label of the row at Row.MaxIndex.
		/// </summary>
		internal override string LabelForSelection =>
			firstColumn.Label + "1:" +
				lastColumn.Label + Worksheet.Rows [Spreadsheet.Row.MaxIndex].Label;


		/// <summary>
		/// Gets a value indicating whether this range contains the other range.
		/// </summary>
		internal override bool Contains (Range range) {
			if (range is CellsRange) {
				var cellsRange = (CellsRange)range;
				// A cell range fits when both of its corners fall within the column span. The
				// address check ignores rows, so any rows qualify.
				return base.Contains (cellsRange.TopLeft) && base.Contains (cellsRange.BottomRight);
			}

			if (range is FullColumnRange) {
				var fullColumnRange = (FullColumnRange)range;
				// A column range fits when ContainsColumn holds for both its first and last
				// columns.
				return ContainsColumn (fullColumnRange.firstColumn) &&  
					ContainsColumn (fullColumnRange.lastColumn);
			}

			return ContainsCompositeRange (range);
		}


		/// <summary>
		/// Only diff.Column is applied, because the range already covers every row.
		/// </summary>
		internal override SimpleRange ProjectedSimple (Worksheet worksheet, CellRelativeAddress diff) =>
			new FullColumnRange (
				worksheet.Columns [firstColumn.Index + diff.Column],
				worksheet.Columns [lastColumn.Index + diff.Column]);


		internal override IEnumerable<PartialRowOrColumnRange> GetPartialRowOrColumnRanges (RowOrColumn rowColumn) {
			// Only non-empty cells are considered, so rows with no content produce no partial
			// range.
			var cells = new List<Cell> (GetNonEmptyCells ());

			// First sort cells by rows
			cells.Sort ((c1, c2) => {
				// Sorting by row index keeps the cells of one row adjacent, and that is all the
				// grouping loop below relies on.
				var comparison = c1.Row.Index.CompareTo (c2.Row.Index);
				if (comparison != 0)
					return comparison;
				return c2.Column.Index.CompareTo (c2.Column.Index);
			});

			Cell previousCell = null;
			foreach (var cell in cells) {
				// A new range is yielded each time the row changes. For example, cells in rows 3,
				// 3 and 7 give two ranges, for rows 3 and 7, each ColumnSpan wide starting at the
				// first column.
				if (previousCell == null || previousCell.Row != cell.Row) {
					yield return new PartialRowOrColumnRange (
						Worksheet,
						new CellAddress (cell.Row.Index, TopLeft.Column.Index),
						ColumnSpan, RowOrColumn.Row);
				}
				previousCell = cell;
			}
		}


		/// <summary>
		/// Both ends are built with the locked flag set to true.
		/// </summary>
		internal override RangeReference ToReference () =>
			new FullColumnRangeReference (
				new AnchoredColumnReference (firstColumn, true),
				new AnchoredColumnReference (lastColumn, true));


		/// <summary>
		/// index is relative to firstColumn, so 0 yields a one-column range of the first column.
		/// </summary>
		internal override Range GetColumnRange (int index) =>
			new FullColumnRange (
				firstColumn.Worksheet.Columns [firstColumn.Index + index]);


		internal override void SetBorderNoUndo (
			Border border, BorderType borderType) {
			// For All, cell-level borders on non-empty cells are cleared first so they do not hide
			// the borders then set on all four sides of every column.
			if (borderType == BorderType.All) {
				// If all BorderType, blot out all borders and reapply them:
				foreach (var cell in GetNonEmptyCells ()) {
					cell.Borders = null;
				}
				foreach (var column in GetColumns ()) {
					column.SetBorder (borders => borders.Left = border);
					column.SetBorder (borders => borders.Right = border);
					column.SetBorder (borders => borders.Top = border);
					column.SetBorder (borders => borders.Bottom = border);
				}

				return;
			}


			// Edge borders touch only the outer column: the left edge goes on firstColumn and the
			// right edge on lastColumn.
			if ((borderType & BorderType.LeftEdge) != 0) {
				firstColumn.SetBorder (borders => borders.Left = border);
			}

			if ((borderType & BorderType.RightEdge) != 0) {
				lastColumn.SetBorder (borders => borders.Right = border);
			}

			if ((borderType & BorderType.TopEdge) != 0) {
				// The top edge is set on the row-0 cell of each column, and the bottom edge below
				// on the Row.MaxIndex cell.
				foreach (var cell in GetColumns ().Select (c => Worksheet [0, c.Index])) {
					cell.SetBorder (border, BorderType.TopEdge);
				}
			}

			if ((borderType & BorderType.BottomEdge) != 0) {
				foreach (var cell in GetColumns ().Select (c => Worksheet [Spreadsheet.Row.MaxIndex, c.Index])) {
					cell.SetBorder (border, BorderType.BottomEdge);
				}
			}

			if ((borderType & BorderType.InsideHorizontal) != 0) {
				// For each column, set top and bottom borders
				foreach (var column in GetColumns ()) {
					column.SetBorder (borders => borders.Top = border);
					column.SetBorder (borders => borders.Bottom = border);
				}
				foreach (var cell in GetNonEmptyCells ().Where (c => c.Borders != null || c.Row.Borders != null)) {
					if (cell.Borders == null) {
						cell.Borders = new Borders ();
					}
					// Row 0 keeps its top and the last row keeps its bottom, so the range's outer
					// top and bottom edges are left alone.
					if (cell.Row.Index != 0 && (cell.Borders.Top != null || cell.Row.Borders != null)) {
						cell.SetBorder (border, BorderType.TopEdge);
					}
					if (cell.Row.Index != Spreadsheet.Row.MaxIndex && 
						(cell.Borders.Bottom != null || cell.Row.Borders != null)) {

						cell.SetBorder (border, BorderType.BottomEdge);
					}
				}
			}

			if ((borderType & BorderType.InsideVertical) != 0) {
				// For each column, set left and right borders
				foreach (var column in GetColumns ()) {
					// The outer sides are skipped: for columns 2..4, column 2 gets only a right
					// border, column 3 gets both, and column 4 gets only a left border.
					if (column != firstColumn)
						column.SetBorder (borders => borders.Left = border);
					if (column != lastColumn)
						column.SetBorder (borders => borders.Right = border);
				}
				// Cells with their own or row-level borders are given a Borders object if they
				// lack one, then have their inner sides updated. The outer columns are excluded
				// just as above.
				foreach (var cell in GetNonEmptyCells ().Where (c => c.Borders != null || c.Row.Borders != null)) {
					if (cell.Borders == null) {
						cell.Borders = new Borders ();
					}
					if (cell.Column != firstColumn && cell.Borders.Left != null && cell.Row.Borders != null) {
						cell.SetBorder (border, BorderType.LeftEdge);
					}
					if (cell.Column != lastColumn && cell.Borders.Right != null && cell.Row.Borders != null) {
						cell.SetBorder (border, BorderType.RightEdge);
					}
				}
			}
		}


		/// <summary>
		/// index is an absolute row index, not an offset, and the resulting range spans firstColumn
		/// to lastColumn on that row.
		/// </summary>
		internal override Range GetRowRange (int index) => new MultiCellsRange (Worksheet,
			new RangeAddress (new CellAddress (index, firstColumn.Index),
							  new CellAddress (index, lastColumn.Index)));


		public override Cell TopLeft => Worksheet [0, firstColumn.Index];


		/// <summary>
		/// The columns are stored in index order. For example, columns at 5 and 2 give firstColumn
		/// 2 and lastColumn 5.
		/// </summary>
		public FullColumnRange(Column column1, Column column2) {
			if (column1.Index < column2.Index) {
				firstColumn = column1;
				lastColumn = column2;
			} else {
				firstColumn = column2;
				lastColumn = column1;
			}
			// anchor keeps the first argument, whatever the sorted order; with the example above
			// it is column 5.
			anchor = column1;
		} // .ctor()


		/// <summary>
		/// For indexes 2 through 5 this gives 5 - 2 + 1 = 4.
		/// </summary>
		public override int ColumnSpan => lastColumn.Index - firstColumn.Index + 1;


		internal override IEnumerable<Dimension> GetDimensions () {
			for (int i = firstColumn.Index; i <= lastColumn.Index; i++) {
				yield return Worksheet.Columns [i];
			}
		}


		internal bool Intersects (FullColumnRange r) {
			// Despite the variable names, this test is whether r's first column lies within this
			// range.
			var rangeCompletelyBeforeOther = firstColumn.Index <= r.firstColumn.Index &&
				r.firstColumn.Index <= lastColumn.Index;


			// This test is whether this range's first column lies within r. For example, 5..6
			// against 2..4 fails both tests and gives false, while 2..4 against 4..6 passes the
			// first.
			var otherCompletelyBeforeRange = r.firstColumn.Index <= firstColumn.Index &&
				firstColumn.Index <= r.lastColumn.Index;

			return rangeCompletelyBeforeOther || otherCompletelyBeforeRange ;
		} // Intersects(r)


		internal override Dimension FirstDimension => firstColumn;


		internal override Dimension LastDimension => lastColumn;


		internal override IEnumerable<Border> GetBorders (BorderType borderType) {
			switch (borderType) {
			case BorderType.LeftEdge: {
					// Combines the borders of the first column's non-empty cells, the distinct
					// non-null row-level borders of non-empty rows, and the first column's own
					// border, which may be null. Cell borders are not deduplicated.
					var distinctBordersFromCells = firstColumn.GetNonEmptyCells ().Select (c => c.GetActualBorder (borderType));
					var distinctBordersFromRows = GetNonEmptyRows ().Select (r => {
						if (r.Borders == null) {
							return null;
						}
						return r.Borders.GetBorder (borderType);
					});
					distinctBordersFromRows = distinctBordersFromRows.Where (b => b != null).Distinct ();

					return Enumerable.Concat (new IEnumerable<Border>[] { distinctBordersFromCells, distinctBordersFromRows,
						new[] { firstColumn.Borders != null ? firstColumn.Borders.GetBorder (borderType) : null } });
				}
			case BorderType.RightEdge: {
					// This is the same combination as for the left edge, built from lastColumn.
					var distinctBordersFromCells = lastColumn.GetNonEmptyCells ().Select (c => c.GetActualBorder (borderType));
					var distinctBordersFromRows = GetNonEmptyRows ().Select (r => {
						if (r.Borders == null) {
							return null;
						}
						return r.Borders.GetBorder (borderType);
					});
					distinctBordersFromRows = distinctBordersFromRows.Where (b => b != null).Distinct ();

					return Enumerable.Concat (new IEnumerable<Border>[] { distinctBordersFromCells, distinctBordersFromRows,
						new[] { lastColumn.Borders != null ? lastColumn.Borders.GetBorder (borderType) : null } });
				}
			case BorderType.TopEdge: {
					// Returns the border of each column's row-0 cell; the bottom edge below uses
					// each column's Row.MaxIndex cell.
					var topCells = GetColumns ().Select (column => column.Worksheet [0, column.Index]);
					return topCells.Select (cell => cell.GetActualBorder (borderType));
				}
			case BorderType.BottomEdge: {
					var bottomCells = GetColumns ().Select (column => column.Worksheet [Spreadsheet.Row.MaxIndex, column.Index]);
					return bottomCells.Select (cell => cell.GetActualBorder (borderType));

				}
			case BorderType.DiagonalDown:
			case BorderType.DiagonalUp:
				// Diagonal borders can sit on any cell, row or column, so non-empty cells, rows
				// and columns of the whole range all contribute.
				var distinctBordersFromCells2 = GetNonEmptyCells ().Select (c => c.GetActualBorder (borderType));
				var distinctBordersFromRows2 = GetNonEmptyRows ().Select (r => {
					if (r.Borders == null) {
						return null;
					}
					return r.Borders.GetBorder (borderType);
				});
				distinctBordersFromRows2 = distinctBordersFromRows2.Where (b => b != null).Distinct ();

				var distinctBordersFromCells3 = GetNonEmptyColumns ().Select (r => {
					if (r.Borders == null) {
						return null;
					}
					return r.Borders.GetBorder (borderType);
				});
				distinctBordersFromCells3 = distinctBordersFromCells3.Where (b => b != null).Distinct ();

				return Enumerable.Concat (new IEnumerable<Border>[] { distinctBordersFromCells2, distinctBordersFromRows2, distinctBordersFromCells3 });

			default:
				// Inside borders and any other value throw NotSupportedException.
				throw new NotSupportedException ();
			}
		}


		internal override Cell FirstCell => firstColumn [0];


		public override int Column => firstColumn.Index;


		public override int Row => 0;


		internal override bool Contains (CellAddress address) {
			// Only the column is checked; every row lies inside a full-column range.
			if (address.Column < FirstDimension.Index) {
				return false;
			}
			if (address.Column > LastDimension.Index) {
				return false;
			}
			return true;
		}


		internal bool Contains (Column column) {
			// A column from another worksheet is never contained, even with a matching index.
			if (column.Worksheet != firstColumn.Worksheet) {
				return false;
			}
			return column.Index >= firstColumn.Index && column.Index <= lastColumn.Index;
		} // Contains(column)


		public override int RowSpan => Spreadsheet.Row.MaxSpan;


		public override bool IsFullRow => false;


		public override bool IsFullColumn => true;


		/// <summary>
		/// The address runs from row 0 of firstColumn to Row.MaxIndex of lastColumn.
		/// </summary>
		internal override RangeAddress Address => new RangeAddress (
			new CellAddress (0, firstColumn.Index),
			new CellAddress (Spreadsheet.Row.MaxIndex, lastColumn.Index));


		/// <summary>
		/// row is absolute, while column is relative to firstColumn.
		/// </summary>
		public override Cell this [int row, int column] => Worksheet [row, firstColumn.Index + column];


		internal override Cell GetNextCell (Cell cell, CellNavigationDirection direction) {
			switch (direction) {
			case CellNavigationDirection.Forward:
				// Moving forward from lastColumn wraps to firstColumn on the next row, and from
				// row RowSpan - 1 back to row 0. For columns 2..4, cell (5,4) goes to (6,2).
				if (cell.Column == lastColumn) {
					if (cell.Row.Index == RowSpan - 1) {
						return Worksheet [0, firstColumn.Index];
					}
					return Worksheet [cell.Row.Index + 1, firstColumn.Index];
				}

				return Worksheet [cell.Row.Index, cell.Column.Index + 1];
			case CellNavigationDirection.Backward:
				// Backward mirrors this: from firstColumn it goes to lastColumn on the previous
				// row, and from row 0 to row RowSpan - 1.
				if (cell.Column == firstColumn) {
					if (cell.Row.Index == 0) {
						return Worksheet [RowSpan - 1, lastColumn.Index];
					}
					return Worksheet [cell.Row.Index - 1, lastColumn.Index];
				}

				return Worksheet [cell.Row.Index, cell.Column.Index - 1];

			default:
				throw new NotSupportedException ();
			}

		}


		internal override IEnumerable<Cell> GetAllCells () {
			// The cells are produced lazily, column by column, going down all RowSpan rows of one
			// column before the next.
			for (int column = firstColumn.Index; column <= lastColumn.Index; column++) {
				for (int row = 0; row < RowSpan; row++) {
					yield return Worksheet [row, column];
				}
			}
		}


		internal override void SetCellValueNoUndo (CellProperty p, object value) {
			// The value is set on the range itself first. Then every row whose own value differs
			// gets the value on its existing cells in these columns, so those row settings do not
			// override the column value.
			SetCellValueNoUndoForSelf (p, value);

			foreach (var row in Worksheet.Rows) {
				if (!Object.Equals (row.GetCellValue (p), value)) {
					// Set the property for each row...
					foreach (var column in GetColumns ()) {
						// Cells that GetNonVolatileCell returns as null are skipped rather than
						// created.
						var cell = Worksheet.GetNonVolatileCell (row.Index, column.Index);
						if (cell != null) {
							cell.SetCellValue (p, value);
						}
					}
				}
			}
		}


		internal override IEnumerable<Column> GetColumns () {
			for (int i = firstColumn.Index; i <= lastColumn.Index; i++) {
				yield return Worksheet.Columns [i];
			}
		}


		/// <summary>
		/// Only the column offset is applied, through the Column-plus-integer operator; the row
		/// part of the address is ignored.
		/// </summary>
		internal override Range Offseted (CellRelativeAddress address) =>
			new FullColumnRange (firstColumn + address.Column, lastColumn + address.Column);


		internal override IEnumerable<Row> GetRows () {
			// Every row of the worksheet is yielded, because the range covers all rows.
			foreach (Row row in Worksheet.Rows) {
				yield return row;
			}
		}


		/// <summary>
		/// The constructor guarantees that firstColumn.Index is not above lastColumn.Index.
		/// </summary>
		internal readonly Column firstColumn;
		internal readonly Column lastColumn;
		/// <summary>
		/// Holds the first column passed to the two-column constructor, which is not necessarily
		/// firstColumn.
		/// </summary>
		internal readonly Column anchor;
	} // class FullColumnRange
} // Office.Spreadsheet
