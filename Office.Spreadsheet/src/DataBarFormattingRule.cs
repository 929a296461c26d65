using System;
using System.Collections.Generic;
using System.Linq;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Draws a bar in each number cell, its length growing from the lower bound to the upper one
	/// between the bar's shortest and longest lengths.
	/// </summary>
	public class DataBarFormattingRule : ConditionalFormattingRule
	{
		private DataBar _dataBar = new DataBar();
		private double _low;
		private double _high;

		internal override ConditionalFormattingType Type
		{
			get { return ConditionalFormattingType.DataBar; }
		}

		internal override void ReadInner(ReadContext c)
		{
			_dataBar = c.ReadElement<DataBar>();
		}

		internal override void WriteInner(WriteContext c)
		{
			c.WriteElement(_dataBar);
		}

		internal override ConditionalFormattingRule Clone()
		{
			DataBarFormattingRule clone = (DataBarFormattingRule)MemberwiseClone();
			clone._dataBar = _dataBar.Clone();
			return clone;
		}

		internal override void ApplyRange(Range range)
		{
			List<double> values = range.GetNonEmptyCells().Select(c => c.Value).Where(CellHelper.IsDoubleValue).Select(CellHelper.DoubleValue).ToList();
			values.Sort();
			_low = _dataBar.ValueObject1.Resolve(values);
			_high = _dataBar.ValueObject2.Resolve(values);
		}

		/// <summary>
		/// A value at the lower bound gets the shortest bar, one at the upper bound the longest;
		/// values outside are held to the bounds. A cell without a number gets no bar.
		/// </summary>
		internal override bool Apply(Cell cell)
		{
			object value = cell.Value;
			if (!CellHelper.IsDoubleValue(value))
			{
				cell.DataBar = null;
				return false;
			}
			double position = _high > _low ? (CellHelper.DoubleValue(value) - _low) / (_high - _low) : 1;
			position = Math.Min(Math.Max(position, 0), 1);
			double length = (_dataBar.MinimumLength + (_dataBar.MaximumLength - _dataBar.MinimumLength) * position) / 100;
			cell.DataBar = new DataBarInformation(_dataBar.Color, length, _dataBar.ShowValue);
			return true;
		}
	}
}
