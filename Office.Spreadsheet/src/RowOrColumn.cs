namespace Office.Spreadsheet
{
	/// <summary>
	/// Selects the rows or the columns of a range.
	/// </summary>
	public enum RowOrColumn
	{
		Row,
		Column
	}
}
