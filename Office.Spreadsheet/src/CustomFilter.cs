using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// One condition of a custom filter: an operator and a value. A number value compares with
	/// numbers; any other value compares with the cell text, where "*" and "?" are wildcards for
	/// equal and notEqual.
	/// </summary>
	public class CustomFilter : IOfficeXmlSerializable
	{
		private FilterOperator _operator = FilterOperator.Equal;
		private string _value;

		public FilterOperator Operator
		{
			get { return _operator; }
			set { _operator = value; }
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("customFilter"))
			{
				Operator = c.GetOptionalEnum<FilterOperator>("operator", FilterOperator.Equal);
				Value = c.GetOptionalString("val");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("customFilter"))
			{
				c.SetOptionalEnum<FilterOperator>("operator", Operator, FilterOperator.Equal);
				c.SetOptionalString("val", Value);
			}
		}

		/// <summary>
		/// Whether the cell meets this condition. An empty cell reads as the empty text.
		/// </summary>
		internal bool Matches(Cell cell)
		{
			object value = cell.Value;
			string filterText = _value ?? "";
			double filterNumber;
			if (CellHelper.IsDoubleValue(value)
			    && double.TryParse(filterText, NumberStyles.Float, CultureInfo.InvariantCulture, out filterNumber))
			{
				return test(CellHelper.DoubleValue(value).CompareTo(filterNumber));
			}
			string text = value == null ? "" : Convert.ToString(value, CultureInfo.CurrentCulture);
			if (_operator == FilterOperator.Equal || _operator == FilterOperator.NotEqual)
			{
				string pattern = "^" + Regex.Escape(filterText).Replace("\\*", ".*").Replace("\\?", ".") + "$";
				bool match = Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
				return _operator == FilterOperator.Equal ? match : !match;
			}
			return test(string.Compare(text, filterText, StringComparison.CurrentCultureIgnoreCase));
		}

		private bool test(int comparison)
		{
			switch (_operator)
			{
				case FilterOperator.Equal:
					return comparison == 0;
				case FilterOperator.NotEqual:
					return comparison != 0;
				case FilterOperator.LessThan:
					return comparison < 0;
				case FilterOperator.LessThanOrEqual:
					return comparison <= 0;
				case FilterOperator.GreaterThan:
					return comparison > 0;
				case FilterOperator.GreaterThanOrEqual:
					return comparison >= 0;
				default:
					throw new NotSupportedException();
			}
		}
	}
}
