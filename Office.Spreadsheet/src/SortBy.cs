using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// What a sort condition sorts by.
	/// </summary>
	public enum SortBy
	{
		[XmlEnum("value")]
		Value,
		[XmlEnum("cellColor")]
		CellColor,
		[XmlEnum("fontColor")]
		FontColor,
		[XmlEnum("icon")]
		Icon
	}
}
