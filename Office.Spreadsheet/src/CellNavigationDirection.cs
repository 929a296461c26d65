/*
 * Internal two-way direction for stepping from cell to cell.
 */
namespace Office.Spreadsheet
{
	internal enum CellNavigationDirection
	{
		Forward,
		Backward
	}
}
