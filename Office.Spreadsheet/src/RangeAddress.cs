/*
 * Represents a rectangular block of cells by its top-left and bottom-right corners. It supplies
 * the geometry used on such blocks: spans, area, corner cells, containment, intersection, growth,
 * and enumeration of rows and cells. The constructor sorts any two corners into that order, and
 * every member here that builds a range goes through it, so topLeft is never below or to the right
 * of bottomRight. Because the corners are normalized, two ranges built from the same cells in
 * either order compare equal.
 */
using System;
using System.Collections.Generic;
namespace Office.Spreadsheet {
	struct RangeAddress {
		CellAddress topLeft, bottomRight;

		// Shift the range by a relative offset
		public static RangeAddress operator +(RangeAddress r, CellRelativeAddress b)
			{ return new RangeAddress(r.TopLeft + b, r.BottomRight + b); }

		public bool Equals(RangeAddress a)
			{ return TopLeft.Equals(a.TopLeft) && BottomRight.Equals(a.BottomRight); }

		public override string ToString()
			{ return topLeft.ToString() + ":" + bottomRight.ToString(); }

		// Is the range a full row or full column
		internal bool IsFullRow {
			// True only when the columns run from 0 to Column.MaxIndex; the rows may be anything.
			get
				{ return bottomRight.Column == Column.MaxIndex && TopLeft.Column == 0; }
		}
		internal bool IsFullColumn
			{ get { return bottomRight.Row == Row.MaxIndex && TopLeft.Row == 0; } }

		public CellRelativeAddress Offset
			{ get { return new CellRelativeAddress(bottomRight, topLeft); } }
		
		// Each row of this range, as a range of its own
		public IEnumerable<RangeAddress> GetRows() {
			for (int i = topLeft.Row; i <= BottomRight.Row; i++)
				yield return new RangeAddress(new CellAddress(i, topLeft.Column), new CellAddress(i, bottomRight.Column));
		}

		// A string representation.
		internal string Label { get { return TopLeft.Label + ":" + bottomRight.Label; } }

		/// <summary>
		/// Takes the smaller and larger row, and separately the smaller and larger column. For
		/// example, cells (5,2) and (1,7) give top-left (1,2) and bottom-right (5,7).
		/// </summary>
		internal RangeAddress(CellAddress cell1, CellAddress cell2) {
			int min, max;
			if (cell1.Row < cell2.Row)
				{ min = cell1.Row; max = cell2.Row; }
			else
				{ min = cell2.Row; max = cell1.Row; }

			int minC, maxC;
			if (cell1.Column < cell2.Column)
				{ minC = cell1.Column; maxC = cell2.Column; }
			else
				{ minC = cell2.Column; maxC = cell1.Column; }

			topLeft = new CellAddress(min, minC);
			bottomRight = new CellAddress(max, maxC);
		}

		// Properties
		internal CellAddress TopLeft		{ get { return topLeft; } }			// Topleft cell
		internal CellAddress BottomRight	{ get { return bottomRight; } }		// Lower right
		/// <summary>
		/// Spans count both ends, so rows 2 through 4 give 3; Surface multiplies the two spans.
		/// </summary>
		public int RowSpan		{ get { return bottomRight.Row - topLeft.Row + 1; } }
		public int ColumnSpan	{ get { return bottomRight.Column - topLeft.Column + 1; } }
		internal CellAddress TopRight		{ get { return new CellAddress(topLeft.Row, bottomRight.Column); } }
		internal CellAddress BottomLeft		{ get { return new CellAddress(BottomRight.Row, TopLeft.Column); } }

		// All addresses in the current range
		public IEnumerable<CellAddress> GetCellAddresses() {
			// Yields cells row by row, left to right within each row.
			for (int i = TopLeft.Row; i <= BottomRight.Row; i++)
				for (int j = topLeft.Column; j <= BottomRight.Column; j++)
					yield return new CellAddress(i, j);
		}

		// Check if they intersect
		internal bool Intersects(RangeAddress rangeAddress) {
			if (Contains(rangeAddress.topLeft))
				return true;
			if (Contains(rangeAddress.TopRight))
				return true;
			if (Contains(rangeAddress.BottomLeft))
				return true;
			if (Contains(rangeAddress.bottomRight))
				return true;
			if (rangeAddress.Contains(topLeft))
				return true;
			if (rangeAddress.Contains(TopRight))
				return true;
			if (rangeAddress.Contains(BottomLeft))
				return true;
			if (rangeAddress.Contains(bottomRight))
				return true;
			// The corner checks miss two ranges that cross like a plus sign, where no corner of
			// either lies inside the other. This overlap test on rows and columns catches that
			// case.
			if (topLeft.Row <= rangeAddress.bottomRight.Row && rangeAddress.topLeft.Row <= bottomRight.Row
				&& topLeft.Column <= rangeAddress.bottomRight.Column && rangeAddress.topLeft.Column <= bottomRight.Column)
				return true;
			return false;
		}

		internal bool Intersects(Column c)
			{ return topLeft.Column <= c.Index && bottomRight.Column >= c.Index; }

		internal bool Intersects(Row c)
			{ return topLeft.Row <= c.Index && bottomRight.Row >= c.Index; }

		// See if cellAddress is within our range, inclusive
		internal bool Contains(CellAddress cellAddress)
			{ return Between(topLeft.Row, cellAddress.Row, bottomRight.Row) && Between(topLeft.Column, cellAddress.Column, bottomRight.Column); }

		// Inclusive Between
		static bool Between(int a, int b, int c) {
			return a <= b && b <= c;
		}

		// Given a cell, extend this range to include it
		internal RangeAddress Extend(CellAddress a) {
			// Each corner only ever moves outward. For example, range (2,2):(4,4) extended by
			// (6,1) becomes (2,1):(6,4), and a cell already inside the range leaves it unchanged.
			CellAddress newTopLeftCell = topLeft, newBottomRightCell = bottomRight;

			if (newTopLeftCell.Row > a.Row)
				newTopLeftCell = new CellAddress(a.Row, newTopLeftCell.Column);
			if (newTopLeftCell.Column > a.Column)
				newTopLeftCell = new CellAddress(newTopLeftCell.Row, a.Column);

			if (newBottomRightCell.Row < a.Row)
				newBottomRightCell = new CellAddress(a.Row, newBottomRightCell.Column);
			if (newBottomRightCell.Column < a.Column)
				newBottomRightCell = new CellAddress(newBottomRightCell.Row, a.Column);

			return new RangeAddress(newTopLeftCell, newBottomRightCell);
		}

		internal int Surface { get { return ColumnSpan * RowSpan; } }
	}
}
