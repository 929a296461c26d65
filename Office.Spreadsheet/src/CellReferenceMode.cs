namespace Office.Spreadsheet
{
	/// <summary>
	/// How the parser binds cell references of a formula: Absolute keeps the referenced cells,
	/// Dynamic follows them relative to the formula cell, Static records fixed addresses.
	/// </summary>
	public enum CellReferenceMode
	{
		Absolute,
		Dynamic,
		Static
	}
}
