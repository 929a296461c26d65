using System;

namespace Office.Spreadsheet
{
	/// <summary>
	/// What a paste does to the target: how cells, rows and columns are cleared and how each
	/// copied cell, row or column and the tables are handled. ClearDimension may be left null;
	/// then rows and columns are not cleared.
	/// </summary>
	internal struct RangeFunction
	{
		private readonly Action<Dimension> _clearDimension;
		private readonly Action<Cell> _clearCell;
		private readonly Action<Cell, Cell, PasteInfo> _copyFunction;
		private readonly BinaryAction<Dimension, Dimension> _copyRowcolumnFunction;
		private readonly BinaryAction<Dimension, Dimension> _copyRangeFunction;
		private readonly TableFunction _tableFunction;

		public RangeFunction(Action<Dimension> clearDimension, Action<Cell> clearCell, Action<Cell, Cell, PasteInfo> copyFunction,
			BinaryAction<Dimension, Dimension> copyRowcolumnFunction, BinaryAction<Dimension, Dimension> copyRangeFunction, TableFunction tableFunction)
		{
			_clearDimension = clearDimension;
			_clearCell = clearCell;
			_copyFunction = copyFunction;
			_copyRowcolumnFunction = copyRowcolumnFunction;
			_copyRangeFunction = copyRangeFunction;
			_tableFunction = tableFunction;
		}

		public Action<Dimension> ClearDimension
		{
			get { return _clearDimension; }
		}

		public Action<Cell> ClearCell
		{
			get { return _clearCell; }
		}

		/// <summary>
		/// Copies a source cell onto its target cell.
		/// </summary>
		public Action<Cell, Cell, PasteInfo> CopyFunction
		{
			get { return _copyFunction; }
		}

		/// <summary>
		/// Copies a whole row or column onto the one at the same index.
		/// </summary>
		public BinaryAction<Dimension, Dimension> CopyRowcolumnFunction
		{
			get { return _copyRowcolumnFunction; }
		}

		/// <summary>
		/// Copies a row or column of a full source range onto the matching one of the target.
		/// </summary>
		public BinaryAction<Dimension, Dimension> CopyRangeFunction
		{
			get { return _copyRangeFunction; }
		}

		public TableFunction TableFunction
		{
			get { return _tableFunction; }
		}
	}
}
