namespace Office.Spreadsheet
{
	/// <summary>
	/// A link on a cell: to an outside address, or to a place in the workbook (its location). The
	/// display text is what the cell shows.
	/// </summary>
	public class Hyperlink
	{
		/// <summary>
		/// The outside address, such as a web address or a file.
		/// </summary>
		public string Address { get; set; }

		/// <summary>
		/// A place in the workbook, such as "Sheet2!A1" or a defined name.
		/// </summary>
		public string Location { get; set; }

		public string Display { get; set; }

		public string ToolTip { get; set; }

		/// <summary>
		/// The cell the link is on.
		/// </summary>
		public Cell Source { get; internal set; }
	}
}
