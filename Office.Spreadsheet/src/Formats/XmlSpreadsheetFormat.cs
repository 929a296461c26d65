using System.IO;
using System.Xml;
using Office.Core.Serialization;

namespace Office.Spreadsheet.Formats
{
	/// <summary>
	/// Opens an XML Spreadsheet 2003 file into a new document, read by the workbook's own
	/// reader of that format.
	/// </summary>
	public sealed class XmlSpreadsheetFormat : SpreadsheetFormat
	{
		public override SpreadsheetDocument Open(Stream stream)
		{
			SpreadsheetDocument document = SpreadsheetDocument.CreateEmpty(SpreadsheetContext.Default);
			using (XmlReader reader = new XmlTextReader(stream) { XmlResolver = null })
			{
				document.Workbook.UndoEnabled = false;
				ReadContext context = new ReadContext(reader, null, XmlSpreadsheetConstants.XmlSpreadsheetNamespace.NamespaceUri);
				document.Workbook.AddToReadContext(context);
				((IOffice2003XmlSerializable)document.Workbook).ReadXmlSpreadsheet(context);
				document.Workbook.UndoEnabled = true;
			}
			return document;
		}
	}
}
