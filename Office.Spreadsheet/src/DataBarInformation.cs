namespace Office.Spreadsheet
{
	/// <summary>
	/// What a cell shows for a data bar rule: the bar colour, how much of the cell's width the bar
	/// takes (0 to 1) and whether the value is shown beside it.
	/// </summary>
	internal class DataBarInformation
	{
		private readonly SpreadsheetColor _color;
		private readonly double _length;
		private readonly bool _showValue;

		public DataBarInformation(SpreadsheetColor color, double length, bool showValue)
		{
			_color = color;
			_length = length;
			_showValue = showValue;
		}

		public SpreadsheetColor Color
		{
			get { return _color; }
		}

		public double Length
		{
			get { return _length; }
		}

		public bool ShowValue
		{
			get { return _showValue; }
		}
	}
}
