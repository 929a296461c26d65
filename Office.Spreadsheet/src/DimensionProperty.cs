namespace Office.Spreadsheet
{
	/// <summary>
	/// A property of a row or column that an undo unit puts back.
	/// </summary>
	internal enum DimensionProperty
	{
		StyleRecord
	}
}
