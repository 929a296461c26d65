using Office.Core.Serialization;
using Office.Vml.Serialization;

namespace Office.Spreadsheet
{
	/// <summary>
	/// Reads and writes an element that points, through a relationship id, at a VML drawing part
	/// (legacyDrawing, legacyDrawingHF).
	/// </summary>
	internal static class LegacyDrawingHelper
	{
		/// <summary>
		/// Null when the current element has another name. The shape types the drawing refers to
		/// are resolved through the ShapeTypeResolver that the read has set up.
		/// </summary>
		internal static VmlDrawing ReadOptionalVmlElementAs(ReadContext context, string name)
		{
			if (context.ReaderLocalName != name)
				return null;
			string id;
			using (ReadContext element = context.Read(name))
			{
				id = element.GetString(OfficeConstants.RelationshipNamespace + "id");
			}
			using (RelatedReadContext part = context.OpenRelatedContext(id, VmlConstants.VmlNamespaceUri))
			{
				return part.ReadElement<VmlDrawing>();
			}
		}

		/// <summary>
		/// Writes the drawing to a new part and the element that points at it; nothing for null.
		/// </summary>
		internal static void WriteOptionalVmlElementAs(VmlDrawing drawing, WriteContext context, string name)
		{
			if (drawing == null)
				return;
			using (WriteContext element = context.Write(name))
			using (RelatedWriteContext part = element.CreateRelatedContext(null, null, element.GetAvailableUri("/xl/drawings/vmlDrawing{0}.vml"), VmlConstants.VmlRelationshipUri, VmlConstants.VmlContentType))
			{
				part.WriteElement(drawing);
				element.SetString(OfficeConstants.RelationshipNamespace + "id", part.Relationship.Id);
			}
		}
	}
}
