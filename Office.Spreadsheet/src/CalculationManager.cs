namespace Office.Spreadsheet
{
	/// <summary>
	/// Calculation state of a workbook. It holds nothing yet: cells are calculated through
	/// CalculationChain, and held back through the workbook's calculation disabler.
	/// </summary>
	internal class CalculationManager
	{
	}
}
