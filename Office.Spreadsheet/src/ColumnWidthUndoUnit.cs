using Office.Core;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Undo scope of a column width change. It keeps the width the column had when the unit was
	/// made and sets it back when undone.
	/// </summary>
	internal class ColumnWidthUndoUnit : CompositeUndoUnit
	{
		private readonly Column _column;
		private readonly double? _characterWidth;

		public ColumnWidthUndoUnit(Column column)
			: base(StringTable.ColumnWidth)
		{
			_column = column;
			_characterWidth = column.CharacterWidth;
		}

		internal override ICompositeUndoUnit GetEmptyClone()
		{
			return new ColumnWidthUndoUnit(_column);
		}

		protected override void DoSelf()
		{
			base.DoSelf();
			_column.CharacterWidth = _characterWidth;
		}
	}
}
