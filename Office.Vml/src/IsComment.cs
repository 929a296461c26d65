/*
 * Reads and writes an empty iscomment element in the PowerPoint namespace, with no attributes or
 * children, so a shape's element list keeps it through a round trip.
 */
using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Vml {
	internal class IsComment : ShapeElement {
		#region Members
		internal const string xmlName = "iscomment";
		#endregion

		#region Parsing
		internal override void ReadXmlCore(ReadContext context) {
			using ( context.Read( VmlConstants.PowerpointNamespace + xmlName ) ) {
			}
		}

		#endregion

		#region Writing
		internal override void WriteXmlCore(WriteContext context) {
			using ( context.Write( VmlConstants.PowerpointNamespace + xmlName ) ) {
			}
		}
		#endregion
	}
}
