namespace Office.Spreadsheet.Office2003
{
	/// <summary>
	/// Horizontal alignment names of the older XML spreadsheet format. Automatic means inherit;
	/// every other value equals the matching HorizontalCellAlignment value.
	/// </summary>
	public enum HorizontalAlignment2003
	{
		Automatic = 0,
		Left = 1,
		Center = 2,
		Right = 3,
		Fill = 4,
		Justify = 5,
		CenterAcrossSelection = 6,
		Distributed = 7,
		JustifyDistributed = 7
	}
}
