namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// A value that stands for cells (a cell, a range, or an error in place of one); a range
	/// operator works on the range it gives.
	/// </summary>
	internal interface ICellEnumerator
	{
		Extensibility.IRange ToRange();
	}
}
