namespace Office.Spreadsheet.Office2003
{
	/// <summary>
	/// Edge named by a Border element of the older XML spreadsheet format.
	/// </summary>
	public enum BorderPosition
	{
		Left,
		Top,
		Right,
		Bottom,
		DiagonalLeft,
		DiagonalRight
	}
}
