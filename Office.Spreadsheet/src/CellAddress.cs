using System;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Zero-based row and column of a cell. Its label is the A1 form, so row 4, column 1 reads
	/// "B5". The default value is A1.
	/// </summary>
	public struct CellAddress : IEquatable<CellAddress>
	{
		private readonly int _row;
		private readonly int _column;

		public CellAddress(int row, int column)
		{
			_row = row;
			_column = column;
		}

		internal CellAddress(Cell cell)
			: this(cell.Row.Index, cell.Column.Index)
		{
		}

		public int Row
		{
			get { return _row; }
		}

		public int Column
		{
			get { return _column; }
		}

		/// <summary>
		/// Column letters followed by the one-based row number.
		/// </summary>
		public string Label
		{
			get { return ColumnConverter.IndexToName(_column) + (_row + 1).ToString(System.Globalization.CultureInfo.InvariantCulture); }
		}

		/// <summary>
		/// The address one step away. At the edge of the sheet the same address comes back.
		/// </summary>
		internal CellAddress GetNeighbor(NavigationDirection direction)
		{
			switch (direction)
			{
				case NavigationDirection.Up:
					return new CellAddress(Math.Max(_row - 1, 0), _column);
				case NavigationDirection.Down:
					return new CellAddress(Math.Min(_row + 1, Spreadsheet.Row.MaxIndex), _column);
				case NavigationDirection.Left:
					return new CellAddress(_row, Math.Max(_column - 1, 0));
				case NavigationDirection.Right:
					return new CellAddress(_row, Math.Min(_column + 1, Spreadsheet.Column.MaxIndex));
				default:
					throw new ArgumentOutOfRangeException("direction");
			}
		}

		/// <summary>
		/// The column of a reference such as "AB12", read from its leading letters.
		/// </summary>
		internal static int PartialParsedColumn(string s)
		{
			return ColumnConverter.ColumnNameToIndex(s);
		}

		public static CellAddress operator +(CellAddress address, CellRelativeAddress offset)
		{
			return new CellAddress(address._row + offset.Row, address._column + offset.Column);
		}

		public static CellRelativeAddress operator -(CellAddress a, CellAddress b)
		{
			return new CellRelativeAddress(a, b);
		}

		public static bool operator ==(CellAddress a, CellAddress b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(CellAddress a, CellAddress b)
		{
			return !a.Equals(b);
		}

		public bool Equals(CellAddress other)
		{
			return _row == other._row && _column == other._column;
		}

		public override bool Equals(object obj)
		{
			return obj is CellAddress && Equals((CellAddress)obj);
		}

		public override int GetHashCode()
		{
			return CellAddressComparer.GetHashCodeOf(this);
		}

		public override string ToString()
		{
			return Label;
		}
	}
}
