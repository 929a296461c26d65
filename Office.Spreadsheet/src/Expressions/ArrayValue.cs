using System.Collections.Generic;

namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// The value of an array constant: rows of values. A row shorter than the first reads as #N/A
	/// past its end.
	/// </summary>
	internal class ArrayValue : ExpressionArrayBase
	{
		private readonly List<List<object>> _rows;

		public ArrayValue(List<List<object>> rows)
		{
			_rows = rows;
		}

		public override object this[int row, int column]
		{
			get
			{
				List<object> values = _rows[row];
				if (column >= values.Count)
					return Errors.NaError;
				return values[column];
			}
		}

		public override int RowCount
		{
			get { return _rows.Count; }
		}

		public override int ColumnCount
		{
			get { return _rows.Count == 0 ? 0 : _rows[0].Count; }
		}
	}
}
