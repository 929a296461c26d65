using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Whether the panes of a sheet view are split or frozen.
	/// </summary>
	public enum PaneState
	{
		[XmlEnum("split")]
		Split,
		[XmlEnum("frozen")]
		Frozen,
		[XmlEnum("frozenSplit")]
		FrozenSplit
	}
}
