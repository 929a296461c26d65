namespace Office.Spreadsheet
{
	/// <summary>
	/// Hands out the ids of the tables while a workbook is written, one after another from 1, so
	/// they are unique in the workbook.
	/// </summary>
	internal class TableCounter
	{
		private int _last;

		public int Next()
		{
			return ++_last;
		}
	}
}
