using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Character type of phonetic text.
	/// </summary>
	public enum PhoneticType
	{
		[XmlEnum("halfwidthKatakana")]
		HalfWidthKatakana,
		[XmlEnum("fullwidthKatakana")]
		FullWidthKatakana,
		[XmlEnum("Hiragana")]
		Hiragana,
		[XmlEnum("noConversion")]
		NoConversion
	}
}
