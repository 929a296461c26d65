namespace Office.Spreadsheet
{
	/// <summary>
	/// A direction in which to move from one cell to its neighbour.
	/// </summary>
	public enum NavigationDirection
	{
		Up,
		Down,
		Left,
		Right
	}
}
