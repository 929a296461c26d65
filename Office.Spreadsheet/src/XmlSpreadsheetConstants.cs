using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Element, attribute and number format names of the older XML spreadsheet format.
	/// </summary>
	internal static class XmlSpreadsheetConstants
	{
		public static readonly XmlNamespace XmlSpreadsheetNamespace = new XmlNamespace("ss", "urn:schemas-microsoft-com:office:spreadsheet", true);

		/// <summary>
		/// Rich text in a Data element is HTML markup.
		/// </summary>
		public static readonly XmlNamespace HtmlNamespace = new XmlNamespace("html", "http://www.w3.org/TR/REC-html40", false);

		public const string StyleElement = "Style";
		public const string AlignmentElement = "Alignment";
		public const string BordersElement = "Borders";
		public const string FontElement = "Font";
		public const string InteriorElement = "Interior";
		public const string NumberFormatElement = "NumberFormat";
		public const string Protection = "Protection";

		public const string ID = "ID";
		public const string Color = "Color";
		public const string Format = "Format";
		public const string Horizontal = "Horizontal";
		public const string Vertical = "Vertical";
		public const string Indent = "Indent";
		public const string Rotate = "Rotate";
		public const string VerticalText = "VerticalText";
		public const string WrapText = "WrapText";

		// The named number formats.
		public const string General = "General";
		public const string GeneralNumber = "General Number";
		public const string GeneralDate = "General Date";
		public const string LongDate = "Long Date";
		public const string MediumDate = "Medium Date";
		public const string ShortDate = "Short Date";
		public const string LongTime = "Long Time";
		public const string MediumTime = "Medium Time";
		public const string ShortTime = "Short Time";
		public const string Currency = "Currency";
		public const string EuroCurrency = "Euro Currency";
		public const string Fixed = "Fixed";
		public const string Standard = "Standard";
		public const string Percent = "Percent";
		public const string Scientific = "Scientific";
		public const string YesNo = "Yes/No";
		public const string TrueFalse = "True/False";
		public const string OnOff = "On/Off";
	}
}
