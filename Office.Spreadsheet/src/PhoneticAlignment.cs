using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Alignment of phonetic text.
	/// </summary>
	public enum PhoneticAlignment
	{
		[XmlEnum("noControl")]
		NoControl,
		[XmlEnum("left")]
		Left,
		[XmlEnum("center")]
		Center,
		[XmlEnum("distributed")]
		Distributed
	}
}
