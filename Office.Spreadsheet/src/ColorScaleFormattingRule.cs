using System;
using System.Collections.Generic;
using System.Linq;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Colours each number cell on a scale of two or three colours, set at the scale's bounds.
	/// </summary>
	public class ColorScaleFormattingRule : ConditionalFormattingRule
	{
		private ColorScale _colorScale = new ColorScale();
		private List<double> _bounds = new List<double>();

		internal override ConditionalFormattingType Type
		{
			get { return ConditionalFormattingType.ColorScale; }
		}

		internal override void ReadInner(ReadContext c)
		{
			_colorScale = c.ReadElement(() => new ColorScale());
		}

		internal override void WriteInner(WriteContext c)
		{
			c.WriteElement(_colorScale);
		}

		internal override ConditionalFormattingRule Clone()
		{
			ColorScaleFormattingRule clone = (ColorScaleFormattingRule)MemberwiseClone();
			clone._colorScale = _colorScale.Clone();
			return clone;
		}

		internal override void ApplyRange(Range range)
		{
			List<double> values = range.GetNonEmptyCells().Select(c => c.Value).Where(CellHelper.IsDoubleValue).Select(CellHelper.DoubleValue).ToList();
			values.Sort();
			_bounds = _colorScale.Conditions.Select(c => c.Resolve(values)).ToList();
		}

		/// <summary>
		/// The value's colour is mixed from the colours of the two bounds around it; 75 on a scale
		/// from 50 (white) to 100 (red) is halfway.
		/// </summary>
		internal override bool Apply(Cell cell)
		{
			object value = cell.Value;
			int count = Math.Min(_bounds.Count, _colorScale.Colors.Count);
			if (!CellHelper.IsDoubleValue(value) || count < 2)
			{
				cell.ColorScale = null;
				return false;
			}
			double d = CellHelper.DoubleValue(value);
			int segment = 0;
			while (segment < count - 2 && d > _bounds[segment + 1])
				segment++;
			double low = _bounds[segment];
			double high = _bounds[segment + 1];
			double position = high > low ? (d - low) / (high - low) : 0;
			position = Math.Min(Math.Max(position, 0), 1);
			cell.ColorScale = new ColorScaleInformation(_colorScale.Colors[segment], _colorScale.Colors[segment + 1], position);
			return true;
		}
	}
}
