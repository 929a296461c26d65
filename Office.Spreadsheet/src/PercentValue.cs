using System;
using System.Globalization;
using Office.Core;

namespace Office.Spreadsheet
{
	/// <summary>
	/// A number shown as a percentage: the value 0.125 is the text "12.5%".
	/// </summary>
	internal class PercentValue
	{
		private readonly double _value;
		private readonly Format _format;

		public PercentValue(double value, Format format)
		{
			_value = value;
			_format = format;
		}

		/// <summary>
		/// The stored number, the percentage divided by 100.
		/// </summary>
		public double Value
		{
			get { return _value; }
		}

		/// <summary>
		/// The format the parsed text asks for, or null when none was given.
		/// </summary>
		public Format Format
		{
			get { return _format; }
		}

		/// <summary>
		/// Reads text such as "12%" or " 12.5 %". A whole percentage gets the Percent format and
		/// any other the DecimalPercent format. Text without a trailing "%" gives null.
		/// </summary>
		public static PercentValue TryParse(string s)
		{
			if (s == null)
				return null;
			s = s.Trim();
			if (!s.EndsWith("%", StringComparison.Ordinal))
				return null;
			double percent;
			if (!double.TryParse(s.Substring(0, s.Length - 1), NumberStyles.Float, CultureInfo.CurrentCulture, out percent)
			    || double.IsNaN(percent) || double.IsInfinity(percent))
				return null;
			Format format = Math.Floor(percent) == percent ? Office.Core.Formats.Percent : Office.Core.Formats.DecimalPercent;
			return new PercentValue(percent / 100, format);
		}

		/// <summary>
		/// The percentage with 15 significant digits, so 0.07 gives "7%" and not "7.000000000000001%".
		/// </summary>
		public override string ToString()
		{
			return (_value * 100).ToString("G15", CultureInfo.CurrentCulture) + "%";
		}
	}
}
