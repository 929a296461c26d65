namespace Office.Spreadsheet.Expressions
{
	/// <summary>
	/// A reference that can stand as one part of a range: a cell, or whole rows or columns.
	/// </summary>
	internal interface IRangeReferenceItem
	{
		IRangeReferenceItem Offset(CellRelativeAddress address);
	}
}
