namespace Office.Spreadsheet.Expressions
{
	internal static class ArrayExpressionHelper
	{
		/// <summary>
		/// An array element that is a cell stands for the cell's value.
		/// </summary>
		internal static object AccessCell(object value)
		{
			Cell cell = value as Cell;
			return cell == null ? value : cell.Value;
		}
	}
}
