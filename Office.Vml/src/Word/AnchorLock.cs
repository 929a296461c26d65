using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml.Word
{
	/// <summary>
	/// Locks the anchor of a shape in a document (w10:anchorlock); the element carries no data.
	/// </summary>
	internal class AnchorLock : ShapeElement
	{
		internal override void ReadXmlCore( ReadContext context ) {
			using ( context.Read( VmlConstants.WordNamespace + "anchorlock" ) ) {
			}
		}

		internal override void WriteXmlCore( WriteContext context ) {
			using ( context.Write( VmlConstants.WordNamespace + "anchorlock" ) ) {
			}
		}
	}
}
