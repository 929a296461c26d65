namespace Office.Spreadsheet.Parsing
{
	/// <summary>
	/// The two notations a workbook writes cell references in.
	/// </summary>
	internal static class CellNamingConventions
	{
		public static readonly CellNamingConvention A1NamingConvention = new A1NamingConvention();

		public static readonly CellNamingConvention R1C1NamingConvention = new R1C1NamingConvention();
	}
}
