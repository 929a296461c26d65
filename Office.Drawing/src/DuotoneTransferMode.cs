using System.Xml.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// How a duotone colour is laid over the luminance of the image: along it or against it.
	/// </summary>
	public enum DuotoneTransferMode
	{
		[XmlEnum("lin")]
		lin,
		[XmlEnum("invLin")]
		invLin
	}
}
