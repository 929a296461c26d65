using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// An object that can stand in a drawing anchor (shape, group, picture, connector, graphic
	/// frame); the anchor writes it through its own XML.
	/// </summary>
	public interface IAnchored : IOfficeXmlSerializable
	{
	}
}
