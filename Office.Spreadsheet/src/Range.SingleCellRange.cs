/*
 * A range made of one worksheet cell, identified by worksheet and address. Each range query is
 * answered from that single cell: span, label, values, style and borders come from the cell, and
 * every edge and corner accessor returns it. Row, column and offset requests build new single-cell
 * ranges shifted from its address. The cell is looked up from the worksheet on each access rather
 * than stored.
 */
using System;
using System.Collections.Generic;
using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet 
{
/// <summary>
/// Represents a single cell on a Microsoft Excel worksheet.
/// </summary>
public class SingleCellRange : CellsRange
{
	private readonly Worksheet _worksheet;
	private CellAddress cellAddress;

	internal SingleCellRange(Cell cell)
		: this(cell.Worksheet, cell.Address)
	{
	}

	internal SingleCellRange(Worksheet worksheet, CellAddress address)
	{
		_worksheet = worksheet;
		cellAddress = address;
	}

	/// <summary>
	/// Keeps the same relative position on another worksheet: a cell at row 2, column 3 with a diff
	/// of (1, 1) lands on row 3, column 4.
	/// </summary>
	internal override SimpleRange ProjectedSimple(Worksheet worksheet, CellRelativeAddress diff)
	{
		return new SingleCellRange(worksheet, cellAddress + diff);
	}

	internal override RangeReference ToReference()
	{
		// Both the row and the column reference are built with the anchored flag set to true.
		return new SingleCellRangeReference(
			new DynamicCellReference(
				new AnchoredRowReference(TopLeft.Row, true),
				new AnchoredColumnReference(this.TopLeft.Column, true)));
	}

	/// <summary>
	/// Left index of the range
	/// </summary>
	public override int Column
	{
		// Reads through Address, which builds a range from this cell to itself on each call.
		get { return Address.TopLeft.Column; }
	}

	/// <summary>
	/// Top index of the range
	/// </summary>
	public override int Row
	{
		get { return Address.TopLeft.Row; }
	}

	/// <summary>
	/// Gets partial range for the row or column.
	/// </summary>
	/// <param name="rc">if set to <c>RowOrColumn.Row</c> returns partial range for row</param>
	internal override IEnumerable<PartialRowOrColumnRange> GetPartialRowOrColumnRanges(RowOrColumn rc)
	{
		yield return new PartialRowOrColumnRange(Worksheet, cellAddress, 1, rc);
	}

	internal override void SetCellValue(CellProperty property, object value)
	{
		object v = Cell.GetCellValue(property);

		// An unchanged value returns early, so the base implementation is not run. Object.Equals
		// also compares boxed types, so int 5 and double 5.0 count as different.
		if (Object.Equals(v, value))
			return;

		base.SetCellValue(property, value);
	}

	#region Style

	internal override StyleRecord GetStyleRecord()
	{
		return Cell.StyleRecord;
	}

	internal override string ShortLabel
	{
		get { return Cell.Label; }
	}

	internal override void SetCellValueNoUndo(CellProperty p, object value)
	{
		Cell.SetCellValue(p, value);
	}

	#endregion

	internal override Cell FirstCell
	{
		get { return _worksheet[cellAddress]; }
	}

	public override int RowSpan
	{
		get { return Cell.RowSpan; }
	}

	public override int ColumnSpan
	{
		get { return Cell.ColumnSpan; }
	}

	public override Worksheet Worksheet
	{
		get { return _worksheet; }
	}

	public override string Label
	{
		get { return Address.Label; }
	}

	internal override object GetFirstCellValue(CellProperty p)
	{
		return Cell.GetCellValue(p);
	}

	internal override object GetCellValue(CellProperty p, out bool uniform)
	{
		// A single cell is uniform by definition.
		uniform = true;
		return Cell.GetCellValue(p);
	}

	internal override Border GetBorder(BorderType borderType, out bool uniform)
	{
		uniform = true;
		Borders b = Cell.ActualBorders;
		if (b == null)
			return null;

		switch (borderType)
		{
		case BorderType.LeftEdge:		return b.Left;
		case BorderType.RightEdge:		return b.Right;
		case BorderType.TopEdge:		return b.Top;
		case BorderType.BottomEdge:		return b.Bottom;
		case BorderType.DiagonalDown:	return b.DiagonalDown;
		case BorderType.DiagonalUp:		return b.DiagonalUp;
		// A lone cell has no inside edges, so these cases return null.
		case BorderType.InsideVertical:
		case BorderType.InsideHorizontal:
			return null;
		default: throw new NotSupportedException();
		}

	}

	internal override IEnumerable<Cell> GetNonEmptyCells()
	{
		// The cell is yielded only when its IsVolatile flag is false.
		if (!Cell.IsVolatile)
			yield return Cell;
	}

	internal override bool Contains(CellAddress address)
	{
		// Compares the address only; the worksheet is not checked.
		return cellAddress.Equals(address);
	}

	internal override void SetStyleNoUndo(CellStyle s)
	{
		Cell.SetStyle(s);
	}

	internal override IEnumerable<Cell> GetAllCells()
	{
		yield return Cell;
	}

	internal override RangeAddress Address
	{
		get { return new RangeAddress(cellAddress, cellAddress); }
	}

	internal Cell Cell
	{
		get { return _worksheet[cellAddress]; }
	}

	public override Cell TopLeft
	{
		get { return Cell; }
	}

	public override Cell BottomLeft
	{
		get { return Cell; }
	}

	public override Cell TopRight
	{
		get { return Cell; }
	}

	public override Cell BottomRight
	{
		get { return Cell; }
	}

	internal override IEnumerable<Row> GetRows()
	{
		yield return _worksheet.Rows[Row];
	}

	internal override IEnumerable<Column> GetColumns()
	{
		yield return _worksheet.Columns[Column];
	}

	internal override IEnumerable<Cell> GetLeftCells()
	{
		yield return Cell;
	}

	internal override IEnumerable<Cell> GetRightCells()
	{
		yield return Cell;
	}

	internal override IEnumerable<Cell> GetTopCells()
	{
		yield return Cell;
	}

	internal override IEnumerable<Cell> GetBottomCells()
	{
		yield return Cell;
	}

	/// <summary>
	/// Selects one cell relative to this range.
	/// </summary>
	/// <param name="row">offset from top-left of the range</param>
	/// <param name="column">right from top-left of the range</param>
	/// <returns>cell object</returns>
	public override Cell this[int row, int column]
	{
		get
		{
			// Offsets are added to this cell's position. For example, a cell at row 3, column 2
			// with [1, 1] returns the worksheet cell at row 4, column 3, and the result may lie
			// outside this range.
			if (row == 0 && column == 0)
				return Cell;

			return Cell.Worksheet[Row + row, Column + column];
		}
	}

	internal override Cell GetNextCell(Cell cell, CellNavigationDirection direction)
	{
		// Returns this range's own cell whatever cell and direction are passed.
		return Worksheet[cellAddress];
	}

	internal override Range GetColumnRange(int index)
	{
		// Index 0 is this range itself; any other index shifts the address by that many columns
		// and leaves the row unchanged.
		if (index == 0)
			return this;

		return new SingleCellRange(Worksheet, Cell.Address + new CellRelativeAddress(0, index));
	}

	internal override void SetBorderNoUndo(Border border, BorderType borderType)
	{
		Cell.SetBorder(border, borderType);
	}

	internal override Range GetRowRange(int index)
	{
		// Same as GetColumnRange, but shifts by rows.
		if (index == 0)
			return this;

		return new SingleCellRange(Worksheet, Cell.Address + new CellRelativeAddress(index, 0));
	}

	internal override Range Offseted(CellRelativeAddress address)
	{
		// Builds the new range from the cell shifted by the offset, taking the worksheet from the
		// resulting cell.
		return new SingleCellRange(Cell + address);
	}
}
}
