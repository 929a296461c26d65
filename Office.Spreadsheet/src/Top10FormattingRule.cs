using System.Collections.Generic;
using System.Linq;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Marks the highest (or, with Bottom, lowest) values of the range: a number of them, or a
	/// percent of them with Percent.
	/// </summary>
	public class Top10FormattingRule : StandardConditionalFormattingRule
	{
		private double? _threshold;

		public Top10FormattingRule()
		{
			Rank = 10;
		}

		public int Rank { get; set; }

		public bool Percent { get; set; }

		public bool Bottom { get; set; }

		internal override ConditionalFormattingType Type
		{
			get { return ConditionalFormattingType.Top10; }
		}

		protected override void ReadInner2(ReadContext context)
		{
			Rank = context.GetOptionalInteger("rank", 10);
			Percent = context.GetOptionalBoolean("percent", false);
			Bottom = context.GetOptionalBoolean("bottom", false);
		}

		internal override void WriteInner2(WriteContext context)
		{
			context.SetInteger("rank", Rank);
			context.SetOptionalBoolean("percent", Percent, false);
			context.SetOptionalBoolean("bottom", Bottom, false);
		}

		/// <summary>
		/// Finds the value the marked cells reach: for the top 3 of 5, 7, 9, 2 it is 5.
		/// </summary>
		internal override void ApplyRange(Range range)
		{
			List<double> values = range.GetNonEmptyCells().Select(c => c.Value).Where(CellHelper.IsDoubleValue).Select(CellHelper.DoubleValue).ToList();
			values.Sort();
			if (!Bottom)
				values.Reverse();
			int count = Percent ? (int)(values.Count * Rank / 100.0) : Rank;
			count = System.Math.Min(System.Math.Max(count, 1), values.Count);
			_threshold = count == 0 ? (double?)null : values[count - 1];
		}

		internal override bool Apply(Cell cell)
		{
			object value = cell.Value;
			bool matches = _threshold != null && CellHelper.IsDoubleValue(value)
				&& (Bottom ? CellHelper.DoubleValue(value) <= _threshold.Value : CellHelper.DoubleValue(value) >= _threshold.Value);
			return ApplyStyle(cell, matches);
		}
	}
}
