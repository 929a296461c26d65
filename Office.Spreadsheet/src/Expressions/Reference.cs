namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// Something a formula refers to on a worksheet: a row, a column, a cell or a range.
	/// </summary>
	internal abstract class Reference
	{
		public abstract Worksheet Worksheet { get; }
	}
}
