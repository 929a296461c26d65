/*
 * An empty uLnTx marker element: reading consumes it and writing emits it, with no attributes or
 * children.
 */
namespace Office.Drawing
{
	using Office.Core.Serialization;

	public class TextUnderlineLineFollowText : IOfficeXmlSerializable
	{
		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using(context.Read("uLnTx")) { }
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using(context.Write("uLnTx")) { }
		}
	}
}
