using System.Collections.Generic;
using Office.Core;

namespace Office.Spreadsheet
{
	/// <summary>
	/// The built-in number formats of SpreadsheetML (ECMA-376 Part 1, 18.8.30): a file may use
	/// these numFmtId values without writing a numFmt element for them.
	/// </summary>
	internal static class StandardFormats
	{
		private static readonly Dictionary<int, string> _codes = new Dictionary<int, string>
		{
			{0, "General"},
			{1, "0"},
			{2, "0.00"},
			{3, "#,##0"},
			{4, "#,##0.00"},
			{9, "0%"},
			{10, "0.00%"},
			{11, "0.00E+00"},
			{12, "# ?/?"},
			{13, "# ??/??"},
			{14, "mm-dd-yy"},
			{15, "d-mmm-yy"},
			{16, "d-mmm"},
			{17, "mmm-yy"},
			{18, "h:mm AM/PM"},
			{19, "h:mm:ss AM/PM"},
			{20, "h:mm"},
			{21, "h:mm:ss"},
			{22, "m/d/yy h:mm"},
			{37, "#,##0 ;(#,##0)"},
			{38, "#,##0 ;[Red](#,##0)"},
			{39, "#,##0.00;(#,##0.00)"},
			{40, "#,##0.00;[Red](#,##0.00)"},
			{45, "mm:ss"},
			{46, "[h]:mm:ss"},
			{47, "mmss.0"},
			{48, "##0.0E+0"},
			{49, "@"},
		};

		private static Dictionary<string, int> _ids;

		/// <summary>
		/// The built-in id whose format code is exactly the given code, or -1.
		/// </summary>
		public static int GetFormatId(string code)
		{
			if (_ids == null)
			{
				var ids = new Dictionary<string, int>();
				foreach (KeyValuePair<int, string> pair in _codes)
					ids[pair.Value] = pair.Key;
				_ids = ids;
			}
			int id;
			return code != null && _ids.TryGetValue(code, out id) ? id : -1;
		}

		/// <summary>
		/// The format of a built-in id, or null for an id the table does not hold (5 to 8 and the
		/// other ids whose code depends on the locale).
		/// </summary>
		public static Format GetFormat(int id)
		{
			string code;
			return _codes.TryGetValue(id, out code) ? Format.Parse(code) : null;
		}
	}
}
