/*
 * Holds the non-visual part of a picture, drawing properties plus picture properties, and
 * round-trips them as nvPicPr. Both getters create an empty instance when their field is null.
 * Writing goes through the getters, so it never hands WriteElement a null, while reading assigns
 * the fields directly.
 */
using Office.Core.Serialization;
using Office.Core;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	public class PictureNonVisual: IOfficeXmlSerializable
	{
		NonVisualPictureProperties cNvPicPr;
		NonVisualDrawingProperties cNvPr;
		
		#region Public Properties

		public NonVisualDrawingProperties NonVisualDrawingProps
		{
			get	
			{ 
				if(cNvPr == null)
					cNvPr = new NonVisualDrawingProperties();
				return cNvPr;
			}
			set { cNvPr = value; }
		}

		public NonVisualPictureProperties NonVisualPictureProperties
		{
			get 
			{ 
				if(cNvPicPr == null)
					cNvPicPr = new NonVisualPictureProperties();
				return cNvPicPr; 
			}
			set { cNvPicPr = value; }
		}

		#endregion

		public PictureNonVisual()
		{
		}
		
		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml( ReadContext context )
		{
			using( ReadContext reader = context.Read( "nvPicPr" ) )
			{
				// Assigns the fields, not the properties, so what ReadElement returns replaces any
				// instance a getter created earlier.
				cNvPr = reader.ReadElement<NonVisualDrawingProperties>();
				cNvPicPr = reader.ReadElement<NonVisualPictureProperties>();
			}
		}

		void IOfficeXmlSerializable.WriteXml( WriteContext context )
		{
			using( WriteContext writer = context.Write("nvPicPr") )
			{
				writer.WriteElement( NonVisualDrawingProps );
				writer.WriteElement( this.NonVisualPictureProperties );
			}
		}

		#endregion
	}
}
