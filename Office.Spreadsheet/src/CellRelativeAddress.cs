using System;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A move by a number of rows and columns, such as the distance between two cells.
	/// </summary>
	public struct CellRelativeAddress : IEquatable<CellRelativeAddress>
	{
		private readonly int _row;
		private readonly int _column;

		public CellRelativeAddress(int row, int column)
		{
			_row = row;
			_column = column;
		}

		/// <summary>
		/// The move that leads from <paramref name="from"/> to <paramref name="to"/>.
		/// </summary>
		public CellRelativeAddress(CellAddress to, CellAddress from)
			: this(to.Row - from.Row, to.Column - from.Column)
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

		public bool IsZero
		{
			get { return _row == 0 && _column == 0; }
		}

		public static CellRelativeAddress operator +(CellRelativeAddress a, CellRelativeAddress b)
		{
			return new CellRelativeAddress(a._row + b._row, a._column + b._column);
		}

		public static CellRelativeAddress operator -(CellRelativeAddress a, CellRelativeAddress b)
		{
			return new CellRelativeAddress(a._row - b._row, a._column - b._column);
		}

		public bool Equals(CellRelativeAddress other)
		{
			return _row == other._row && _column == other._column;
		}

		public override bool Equals(object obj)
		{
			return obj is CellRelativeAddress && Equals((CellRelativeAddress)obj);
		}

		public override int GetHashCode()
		{
			return (_column << 16) ^ _row;
		}

		public override string ToString()
		{
			return "(" + _row + ", " + _column + ")";
		}
	}
}
