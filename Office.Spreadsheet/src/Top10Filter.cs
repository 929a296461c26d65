using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Keeps the top or bottom values of a column, counted as items or as a percentage.
	/// </summary>
	public class Top10Filter : Filter
	{
		const string xmlName = "top10";

		public Top10Filter()
		{
			Top = true;
			Value = 10;
		}

		/// <summary>
		/// True for the largest values, false for the smallest.
		/// </summary>
		public bool Top { get; set; }

		/// <summary>
		/// Whether Value is a percentage of the items rather than a number of items.
		/// </summary>
		public bool Percent { get; set; }

		public double Value { get; set; }

		/// <summary>
		/// The cell value at the boundary, as stored with the filter; null when not known.
		/// </summary>
		public double? FilterValue { get; set; }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.Read(xmlName))
			{
				Top = c.GetOptionalBoolean("top", true);
				Percent = c.GetOptionalBoolean("percent", false);
				Value = c.GetDouble("val");
				FilterValue = c.GetOptionalDouble("filterVal");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext c = context.Write(xmlName))
			{
				c.SetOptionalBoolean("top", Top, true);
				c.SetOptionalBoolean("percent", Percent, false);
				c.SetDouble("val", Value);
				c.SetOptionalDouble("filterVal", FilterValue);
			}
		}

		/// <summary>
		/// A number passes when it reaches the boundary value (at or above it for Top, at or below
		/// it otherwise). Cells without a number never pass. Without a known boundary every number
		/// passes.
		/// </summary>
		internal override bool GetValue(Cell cell)
		{
			object value = cell.Value;
			if (!CellHelper.IsDoubleValue(value))
				return false;
			if (FilterValue == null)
				return true;
			double d = CellHelper.DoubleValue(value);
			return Top ? d >= FilterValue.Value : d <= FilterValue.Value;
		}
	}
}
