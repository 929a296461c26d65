using System;
using System.Diagnostics.CodeAnalysis;



namespace Office.Spreadsheet.Expressions {
	/// <summary>
	/// Reference to one stored cell, with separate lock flags for its row and column.
	/// </summary>
	internal class DynamicCellReference : CellReference {
		public DynamicCellReference(AnchoredRowReference row, AnchoredColumnReference column) {
			_lockRow = row.IsLocked;
			_lockColumn = column.IsLocked;

			_actualCell = row.Worksheet [row.Anchor.Index, column.Anchor.Index];

			// _diff starts at zero and is never changed here, so Row and Column resolve to the
			// stored cell.
			_diff = default (CellRelativeAddress);
		} // .ctor()


		internal override RowReference Row =>
			new AnchoredRowReference (Worksheet.Rows [_actualCell.Row.Index + _diff.Row], _lockRow);


		internal override ColumnReference Column =>
			new AnchoredColumnReference (Worksheet.Columns [_actualCell.Column.Index + _diff.Column], _lockColumn);


		public override Worksheet Worksheet => _actualCell.Worksheet;


		public override Cell Cell => _actualCell;


		/// <summary>
		/// Toggles the lock state of this referene.
		/// </summary>
		/// <returns>The new reference instance.</returns>
		internal override CellReference ToggleLock () {
			// Cycles the lock state: both locked, then row only, then column only, then neither,
			// then both again.
			var row = (AnchoredRowReference)Row;
			var column = (AnchoredColumnReference)Column;
			if (row.IsLocked) {
				if (column.IsLocked) {
					column = new AnchoredColumnReference (column.Anchor, false);
				} else {
					row = new AnchoredRowReference (row.Anchor, false);

					column = new AnchoredColumnReference (column.Anchor, true);
				}
			} else {
				if (column.IsLocked) {
					column = new AnchoredColumnReference (column.Anchor, false);
				} else {
					column = new AnchoredColumnReference (column.Anchor, true);
					row = new AnchoredRowReference (row.Anchor, true);
				}
			}

			return new DynamicCellReference (row, column);
		} // ToggleLock()


		/// <summary>
		/// Returns a CellReference object moved by the specified offset from this reference.
		/// </summary>
		/// <param name="a">The offset that this reference is to be moved by.</param>
		/// <returns>A reference that is [<paramref name="a"/>] away from the reference.</returns>
		public override CellReference Offset (CellRelativeAddress a) {
			// Column and row are offset separately and a new reference is built from them; the
			// casts expect anchored references back.
			var column = (AnchoredColumnReference)Column.Offset (a);
			var row = (AnchoredRowReference)Row.Offset (a);
			return new DynamicCellReference (row, column);
		} // Offset()


		private readonly Cell _actualCell;


		private readonly bool _lockColumn;
		private readonly bool _lockRow;


		private CellRelativeAddress _diff;

	} // class DynamicCellReference
} // Office.Spreadsheet.Expressions
