using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Visibility of a sheet in the workbook.
	/// </summary>
	public enum SheetState
	{
		[XmlEnum("visible")]
		Visible,
		[XmlEnum("hidden")]
		Hidden,
		[XmlEnum("veryHidden")]
		VeryHidden
	}
}
