namespace Office.Spreadsheet
{
	/// <summary>
	/// Prefix operators of a formula.
	/// </summary>
	public enum UnaryOperatorType
	{
		Add,
		Subtract
	}
}
