using System.Globalization;

namespace Office.Spreadsheet
{
	internal static class DoubleUtil
	{
		/// <summary>
		/// Reads typed text as a number in the current culture: surrounding blanks, a sign,
		/// decimals, an exponent and thousands separators are allowed, so "1,000.5" and "1.5E3"
		/// are numbers. NaN and infinity symbols are not.
		/// </summary>
		public static bool TryParsePossible(string s, out double value)
		{
			if (double.TryParse(s, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out value)
			    && !double.IsNaN(value) && !double.IsInfinity(value))
				return true;
			value = 0;
			return false;
		}
	}
}
