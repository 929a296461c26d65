using System.Collections.Generic;
using System.Linq;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Picks an icon of a set for each number cell by the bounds the value reaches. The bounds are
	/// given lowest first, one per icon.
	/// </summary>
	public class IconSetFormattingRule : ConditionalFormattingRule
	{
		private readonly List<ConditionalFormatValueObject> _conditions = new List<ConditionalFormatValueObject>();
		private List<double> _bounds = new List<double>();

		public IconSetFormattingRule()
		{
			IconSet = IconSetType.ThreeTrafficLights1;
			ShowValue = true;
			UsePercent = true;
		}

		public IconSetType IconSet { get; set; }

		public bool ShowValue { get; set; }

		public bool UsePercent { get; set; }

		public bool Reverse { get; set; }

		internal override ConditionalFormattingType Type
		{
			get { return ConditionalFormattingType.IconSet; }
		}

		internal override void ReadInner(ReadContext c)
		{
			using (ReadContext iconSet = c.Read("iconSet"))
			{
				IconSet = iconSet.GetOptionalEnum("iconSet", IconSetType.ThreeTrafficLights1);
				ShowValue = iconSet.GetOptionalBoolean("showValue", true);
				UsePercent = iconSet.GetOptionalBoolean("percent", true);
				Reverse = iconSet.GetOptionalBoolean("reverse", false);
				_conditions.Clear();
				while (iconSet.ReaderLocalName == "cfvo")
					_conditions.Add(iconSet.ReadElement<ConditionalFormatValueObject>());
			}
		}

		internal override void WriteInner(WriteContext c)
		{
			using (WriteContext iconSet = c.Write("iconSet"))
			{
				iconSet.SetOptionalEnum("iconSet", IconSet, IconSetType.ThreeTrafficLights1);
				iconSet.SetOptionalBoolean("showValue", ShowValue, true);
				iconSet.SetOptionalBoolean("percent", UsePercent, true);
				iconSet.SetOptionalBoolean("reverse", Reverse, false);
				foreach (ConditionalFormatValueObject condition in _conditions)
					iconSet.WriteElement(condition);
			}
		}

		internal override ConditionalFormattingRule Clone()
		{
			IconSetFormattingRule clone = (IconSetFormattingRule)MemberwiseClone();
			return clone;
		}

		internal override void ApplyRange(Range range)
		{
			List<double> values = range.GetNonEmptyCells().Select(c => c.Value).Where(CellHelper.IsDoubleValue).Select(CellHelper.DoubleValue).ToList();
			values.Sort();
			_bounds = _conditions.Select(c => c.Resolve(values)).ToList();
		}

		/// <summary>
		/// The icon of the highest bound the value reaches, counted from the first; -1 when the
		/// cell holds no number.
		/// </summary>
		internal int GetIconIndex(Cell cell)
		{
			object value = cell.Value;
			if (!CellHelper.IsDoubleValue(value))
				return -1;
			double d = CellHelper.DoubleValue(value);
			int index = 0;
			for (int i = 1; i < _bounds.Count; i++)
				if (d >= _bounds[i])
					index = i;
			return Reverse ? _bounds.Count - 1 - index : index;
		}

		internal override bool Apply(Cell cell)
		{
			return GetIconIndex(cell) >= 0;
		}
	}
}
