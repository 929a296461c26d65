namespace Office.Spreadsheet
{
	/// <summary>
	/// How a copied range is pasted.
	/// </summary>
	internal class PasteInfo
	{
		private readonly RangeFunction _functions;

		public PasteInfo(RangeFunction functions)
		{
			_functions = functions;
		}

		public RangeFunction Functions
		{
			get { return _functions; }
		}
	}
}
