/*
 * Holds the non-visual part of a connector and round-trips it as an nvCxnSpPr element. Reading
 * takes two children in a fixed order, drawing properties then connector properties. Writing emits
 * them in the same order, so the two methods must stay in step.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	public class ConnectorNonVisual: IOfficeXmlSerializable
	{
		#region Public Properties

		NonVisualConnectorProperties cNvCxnSpPr;
		NonVisualDrawingProperties cNvPr;
		
		public NonVisualDrawingProperties NonVisualDrawingProperties
		{
			get { return cNvPr; }
			set { cNvPr = value; }
		}

		public NonVisualConnectorProperties NonVisualConnectorProperties
		{
			get { return cNvCxnSpPr; }
			set { cNvCxnSpPr = value; }
		}

		#endregion
		
		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml( ReadContext context )
		{
			using( ReadContext reader = context.Read("nvCxnSpPr"))
			{
				// ReadElement is given no element name here, so the type argument and the call
				// order decide which child each property gets.
				this.NonVisualDrawingProperties = reader.ReadElement<NonVisualDrawingProperties>();
				this.NonVisualConnectorProperties = reader.ReadElement<NonVisualConnectorProperties>();
			}
		}

		void IOfficeXmlSerializable.WriteXml( WriteContext context )
		{
			using( WriteContext writer = context.Write("nvCxnSpPr"))
			{
				writer.WriteElement(this.NonVisualDrawingProperties);
				writer.WriteElement(this.NonVisualConnectorProperties);
			}
		}

		#endregion
	}
}
