namespace Office.Spreadsheet.Office2003
{
	/// <summary>
	/// Border line styles of the older XML spreadsheet format. Each value equals the BorderStyle
	/// value it is cast to.
	/// </summary>
	public enum LineStyle
	{
		None = 0,
		Continuous = 1,
		Dash = 3,
		Dot = 4,
		Double = 6,
		DashDot = 9,
		DashDotDot = 11,
		SlantDashDot = 13
	}
}
