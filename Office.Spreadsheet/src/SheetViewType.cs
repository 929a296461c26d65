using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Layout in which a sheet is viewed.
	/// </summary>
	public enum SheetViewType
	{
		[XmlEnum("normal")]
		Normal,
		[XmlEnum("pageBreakPreview")]
		PageBreakPreview,
		[XmlEnum("pageLayout")]
		PageLayout
	}
}
