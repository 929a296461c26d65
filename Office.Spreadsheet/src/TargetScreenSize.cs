using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Screen size a web page is published for.
	/// </summary>
	public enum TargetScreenSize
	{
		[XmlEnum("544x376")]
		Size544x376,
		[XmlEnum("640x480")]
		Size640x480,
		[XmlEnum("720x512")]
		Size720x512,
		[XmlEnum("800x600")]
		Size800x600,
		[XmlEnum("1024x768")]
		Size1024x768,
		[XmlEnum("1152x882")]
		Size1152x882,
		[XmlEnum("1152x900")]
		Size1152x900,
		[XmlEnum("1280x1024")]
		Size1280x1024,
		[XmlEnum("1600x1200")]
		Size1600x1200,
		[XmlEnum("1800x1440")]
		Size1800x1440,
		[XmlEnum("1920x1200")]
		Size1920x1200
	}
}
