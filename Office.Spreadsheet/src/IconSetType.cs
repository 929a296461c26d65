using System.Xml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Icon set of a conditional format or sort condition.
	/// </summary>
	public enum IconSetType
	{
		[XmlEnum("3Arrows")]
		ThreeArrows,
		[XmlEnum("3ArrowsGray")]
		ThreeArrowsGray,
		[XmlEnum("3Flags")]
		ThreeFlags,
		[XmlEnum("3TrafficLights1")]
		ThreeTrafficLights1,
		[XmlEnum("3TrafficLights2")]
		ThreeTrafficLights2,
		[XmlEnum("3Signs")]
		ThreeSigns,
		[XmlEnum("3Symbols")]
		ThreeSymbols,
		[XmlEnum("3Symbols2")]
		ThreeSymbols2,
		[XmlEnum("4Arrows")]
		FourArrows,
		[XmlEnum("4ArrowsGray")]
		FourArrowsGray,
		[XmlEnum("4RedToBlack")]
		FourRedToBlack,
		[XmlEnum("4Rating")]
		FourRating,
		[XmlEnum("4TrafficLights")]
		FourTrafficLights,
		[XmlEnum("5Arrows")]
		FiveArrows,
		[XmlEnum("5ArrowsGray")]
		FiveArrowsGray,
		[XmlEnum("5Rating")]
		FiveRating,
		[XmlEnum("5Quarters")]
		FiveQuarters
	}
}
