using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Visibility of a workbook window.
	/// </summary>
	public enum WorkbookVisibility
	{
		[XmlEnum("visible")]
		Visible,
		[XmlEnum("hidden")]
		Hidden,
		[XmlEnum("veryHidden")]
		VeryHidden
	}
}
