namespace Office.Spreadsheet.Office2003
{
	/// <summary>
	/// Data types of a Data element of the older XML spreadsheet format.
	/// </summary>
	public enum CellType2003
	{
		Number,
		DateTime,
		Boolean,
		String,
		Error
	}
}
