namespace Office.Spreadsheet
{
	/// <summary>
	/// Reference style of formulas.
	/// </summary>
	public enum ReferenceMode
	{
		A1,
		R1C1
	}
}
