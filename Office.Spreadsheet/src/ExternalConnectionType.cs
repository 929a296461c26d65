using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Data type of a text import field.
	/// </summary>
	public enum ExternalConnectionType
	{
		[XmlEnum("general")]
		General,
		[XmlEnum("text")]
		Text,
		[XmlEnum("MDY")]
		Mdy,
		[XmlEnum("DMY")]
		Dmy,
		[XmlEnum("YMD")]
		Ymd,
		[XmlEnum("MYD")]
		Myd,
		[XmlEnum("DYM")]
		Dym,
		[XmlEnum("YDM")]
		Ydm,
		[XmlEnum("skip")]
		Skip,
		[XmlEnum("EMD")]
		Emd
	}
}
