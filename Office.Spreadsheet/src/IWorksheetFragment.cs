using System.Collections.Generic;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A part of a worksheet that a view shows: its rows, columns and cells.
	/// </summary>
	public interface IWorksheetFragment
	{
		IEnumerable<Column> GetColumns();

		IEnumerable<Row> GetRows();

		IEnumerable<Cell> GetCells();
	}
}
