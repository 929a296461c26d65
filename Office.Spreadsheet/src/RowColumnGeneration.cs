namespace Office.Spreadsheet
{
	/// <summary>
	/// A count of changes to the rows and columns of a workbook; views compare it to see whether
	/// their layout is still current.
	/// </summary>
	internal struct RowColumnGeneration
	{
		private readonly int _value;

		public RowColumnGeneration(int value)
		{
			_value = value;
		}

		public int Value
		{
			get { return _value; }
		}

		/// <summary>
		/// The next generation; this one is left as it is.
		/// </summary>
		public RowColumnGeneration Increment()
		{
			return new RowColumnGeneration(_value + 1);
		}
	}
}
