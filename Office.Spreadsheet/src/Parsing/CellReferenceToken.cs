using Office.Spreadsheet.Expressions;

namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// A cell reference as read from formula text: zero-based row and column and whether each is
	/// locked ("$"). It becomes a reference once it is bound to a worksheet.
	/// </summary>
	internal class CellReferenceToken : ReferenceToken
	{
		private readonly int _row;
		private readonly bool _lockRow;
		private readonly int _column;
		private readonly bool _lockColumn;

		public CellReferenceToken(int row, bool lockRow, int column, bool lockColumn)
		{
			_row = row;
			_lockRow = lockRow;
			_column = column;
			_lockColumn = lockColumn;
		}

		public int Row
		{
			get { return _row; }
		}

		public bool LockRow
		{
			get { return _lockRow; }
		}

		public int Column
		{
			get { return _column; }
		}

		public bool LockColumn
		{
			get { return _lockColumn; }
		}

		public override string GetText(CellNamingConvention convention)
		{
			return convention.GetText(this);
		}

		/// <summary>
		/// The reference to this cell on the given worksheet.
		/// </summary>
		public CellReference Project(Worksheet worksheet)
		{
			return new DynamicCellReference(new AnchoredRowReference(worksheet.Rows[_row], _lockRow),
			                                new AnchoredColumnReference(worksheet.Columns[_column], _lockColumn));
		}
	}
}
