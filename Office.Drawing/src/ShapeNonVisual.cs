/*
 * Holds the non-visual part of a shape, drawing properties and shape properties, and round-trips
 * them as nvSpPr. Reading calls PassAttributes, then reads drawing properties followed by shape
 * properties. Writing emits them in the same order, with no lazily created defaults as
 * PictureNonVisual has.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	internal class ShapeNonVisual: IOfficeXmlSerializable
	{
		#region Public Properties

		NonVisualDrawingProperties cNvPr;

		public NonVisualDrawingProperties NonVisualDrawingProps
		{
			get { return cNvPr; }
			set { cNvPr = value; }
		}

		NonVisualDrawingShapeProps cNvSpPr;

		public NonVisualDrawingShapeProps NonVisualDrawingShapeProps
		{
			get { return cNvSpPr; }
			set { cNvSpPr = value; }
		}

		#endregion

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml( Core.Serialization.ReadContext context )
		{
			using( ReadContext reader = context.Read("nvSpPr"))
			{
				reader.PassAttributes();
				this.NonVisualDrawingProps = reader.ReadElement<NonVisualDrawingProperties>();
				this.NonVisualDrawingShapeProps = reader.ReadElement<NonVisualDrawingShapeProps>();
			}
		}

		void IOfficeXmlSerializable.WriteXml( Core.Serialization.WriteContext context )
		{
			using( WriteContext writer = context.Write("nvSpPr"))
			{
				writer.WriteElement(this.NonVisualDrawingProps);
				writer.WriteElement(this.NonVisualDrawingShapeProps);
			}
		}

		#endregion
	}
}
