namespace Office.Spreadsheet.Office2003
{
	/// <summary>
	/// Underline names of the older XML spreadsheet format. Each value equals the matching
	/// UnderlineType value, since readers cast from one to the other.
	/// </summary>
	public enum UnderlineType2003
	{
		None = 0,
		Single = 1,
		Double = 2,
		SingleAccounting = 3,
		DoubleAccounting = 4
	}
}
