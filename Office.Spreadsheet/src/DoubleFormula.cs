namespace Office.Spreadsheet
{
	/// <summary>
	/// A number condition, such as 10.
	/// </summary>
	internal class DoubleFormula : CellFormulaBase
	{
		private readonly double _value;

		public DoubleFormula(double value)
		{
			_value = value;
		}

		public double Value
		{
			get { return _value; }
		}
	}
}
