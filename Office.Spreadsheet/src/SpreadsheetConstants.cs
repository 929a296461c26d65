using Office.Core.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Namespaces, content types and relationship types of the spreadsheet package.
	/// </summary>
	internal static class SpreadsheetConstants
	{
		public const string SpreadsheetNamespaceUri = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

		public static readonly XmlNamespace Spreadsheet = new XmlNamespace("", SpreadsheetNamespaceUri, false);

		public static readonly XmlNamespace SpreadsheetDrawingNamespace = new XmlNamespace("xdr", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing", false);

		public const string PrinterSettings = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/printerSettings";

		public const string PrinterSettingsContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings";
	}
}
