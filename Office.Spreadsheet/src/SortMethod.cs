using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Sort method for East Asian text.
	/// </summary>
	public enum SortMethod
	{
		[XmlEnum("stroke")]
		Stroke,
		[XmlEnum("pinYin")]
		PinYin,
		[XmlEnum("none")]
		None
	}
}
