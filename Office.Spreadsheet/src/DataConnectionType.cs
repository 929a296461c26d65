namespace Office.Spreadsheet
{
	/// <summary>
	/// Source type of a data connection, read as the number of its type attribute; 0 (None,
	/// Unknown) means the file named no type.
	/// </summary>
	public enum DataConnectionType
	{
		None = 0,
		Unknown = 0,
		Odbc = 1,
		Dao = 2,
		File = 3,
		WebQuery = 4,
		OleDb = 5,
		Text = 6,
		Ado = 7,
		Dsp = 8
	}
}
