namespace Office.Spreadsheet
{
	/// <summary>
	/// A text condition, given in the formula with double quotes that are removed here.
	/// </summary>
	internal class StringFormula : CellFormulaBase
	{
		private readonly string _value;

		public StringFormula(string value)
		{
			_value = value;
		}

		public string Value
		{
			get { return _value; }
		}
	}
}
