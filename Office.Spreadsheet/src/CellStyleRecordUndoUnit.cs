namespace Office.Spreadsheet
{
	/// <summary>
	/// Gives a cell back the style record it had; doing so records the reverse step.
	/// </summary>
	internal class CellStyleRecordUndoUnit : CellUndoUnit
	{
		private readonly StyleRecord _record;

		public CellStyleRecordUndoUnit(Cell target, StyleRecord record)
			: base(target)
		{
			_record = record;
		}

		public override void Do()
		{
			_target.SetStyleRecordUnsafe(_record);
		}
	}
}
