namespace Office.Spreadsheet.Office2003
{
	/// <summary>
	/// Vertical alignment names of the older XML spreadsheet format. Automatic means inherit;
	/// every other value equals the matching VerticalCellAlignment value.
	/// </summary>
	public enum VerticalCellAlignment2003
	{
		Automatic = -1,
		Top = 0,
		Center = 1,
		Bottom = 2,
		Justify = 3,
		Distributed = 4,
		JustifyDistributed = 4
	}
}
