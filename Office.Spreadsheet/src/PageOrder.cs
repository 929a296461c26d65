using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Order in which pages are printed.
	/// </summary>
	public enum PageOrder
	{
		[XmlEnum("downThenOver")]
		DownThenOver,
		[XmlEnum("overThenDown")]
		OverThenDown
	}
}
