using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Whether external links are updated when the workbook opens.
	/// </summary>
	public enum UpdateLinks
	{
		[XmlEnum("userSet")]
		UserSet,
		[XmlEnum("never")]
		Never,
		[XmlEnum("always")]
		Always
	}
}
