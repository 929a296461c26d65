namespace Office.Spreadsheet
{
	/// <summary>
	/// The workbook's composite undo unit: Office.Core's, under the name this library's undo units
	/// derive from.
	/// </summary>
	internal class CompositeUndoUnit : Office.Core.Internals.CompositeUndoUnit
	{
		public CompositeUndoUnit(string text)
			: base(text)
		{
		}
	}
}
