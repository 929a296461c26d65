namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// A token that refers through another token, such as a name qualified by the name it
	/// belongs to.
	/// </summary>
	internal interface IReferenceToken
	{
		Token Parent { get; }
	}
}
