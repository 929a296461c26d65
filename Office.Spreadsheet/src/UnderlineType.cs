using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// How text is underlined. None is 0; the values line up with UnderlineType2003, which
	/// the older XML format is cast through.
	/// </summary>
	public enum UnderlineType
	{
		[XmlEnum("none")]
		None = 0,
		[XmlEnum("single")]
		Single = 1,
		[XmlEnum("double")]
		Double = 2,
		[XmlEnum("singleAccounting")]
		SingleAccounting = 3,
		[XmlEnum("doubleAccounting")]
		DoubleAccounting = 4
	}
}
