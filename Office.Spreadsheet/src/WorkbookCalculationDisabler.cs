namespace Office.Spreadsheet
{
	/// <summary>
	/// Holds back the calculation of the workbook's cells until disposed, then calculates those
	/// that changed meanwhile in one chain.
	/// </summary>
	internal class WorkbookCalculationDisabler : Workbook.CalculationDisabler
	{
		public WorkbookCalculationDisabler(Workbook workbook)
			: base(workbook)
		{
		}
	}
}
