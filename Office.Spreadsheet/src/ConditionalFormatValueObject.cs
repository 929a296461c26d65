using System;
using System.Collections.Generic;
using System.Globalization;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A cfvo element: one bound of a colour scale or data bar, given as a kind of value and the
	/// value text.
	/// </summary>
	internal class ConditionalFormatValueObject : IOfficeXmlSerializable
	{
		public ConditionalFormatValueObject()
		{
		}

		public ConditionalFormatValueObject(CfvoType type, string value)
		{
			Type = type;
			Value = value;
		}

		public CfvoType Type { get; set; }

		public string Value { get; set; }

		/// <summary>
		/// Whether the bound itself is included; true unless the file says otherwise.
		/// </summary>
		public bool GreaterThanOrEqual { get; set; } = true;

		/// <summary>
		/// The number this bound stands for among the given values, sorted from low to high:
		/// their lowest or highest, a number, a percent of the way from lowest to highest, or a
		/// percentile. A formula bound counts when it is a plain number; otherwise, as with no
		/// values at all, it is 0.
		/// </summary>
		internal double Resolve(IList<double> sortedValues)
		{
			double number;
			bool isNumber = double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
			if (sortedValues.Count == 0)
				return isNumber ? number : 0;
			double low = sortedValues[0];
			double high = sortedValues[sortedValues.Count - 1];
			switch (Type)
			{
				case CfvoType.min:
					return low;
				case CfvoType.max:
					return high;
				case CfvoType.percent:
					return low + (high - low) * number / 100;
				case CfvoType.percentile:
					double position = (sortedValues.Count - 1) * number / 100;
					int below = (int)Math.Floor(position);
					int above = Math.Min(below + 1, sortedValues.Count - 1);
					return sortedValues[below] + (sortedValues[above] - sortedValues[below]) * (position - below);
				default:
					return isNumber ? number : 0;
			}
		}

		internal ConditionalFormatValueObject Clone()
		{
			return new ConditionalFormatValueObject(Type, Value) { GreaterThanOrEqual = GreaterThanOrEqual };
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("cfvo"))
			{
				Type = c.GetEnum<CfvoType>("type");
				Value = c.GetOptionalString("val");
				GreaterThanOrEqual = c.GetOptionalBoolean("gte", true);
				c.WarnIf("extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("cfvo"))
			{
				c.SetEnum("type", Type);
				c.SetOptionalString("val", Value);
				c.SetOptionalBoolean("gte", GreaterThanOrEqual, true);
			}
		}
	}
}
