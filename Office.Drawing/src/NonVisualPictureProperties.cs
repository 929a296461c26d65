/*
 * Holds picture-level non-visual settings, a relative-resize preference and optional picture
 * locks, and round-trips them as cNvPicPr in the drawing namespace. Reading and writing follow the
 * same order: the preferRelativeResize attribute, then the picLocks child, then WarnIf calls for
 * relativeResize and for ext.
 */
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	public class NonVisualPictureProperties: IOfficeXmlSerializable
	{
		#region Public Properties

		PictureLocking picLocks;
		bool preferRelativeResize;

		public bool PreferRelativeResize
		{
			get { return preferRelativeResize; }
			set { preferRelativeResize = value; }
		}
	
		public PictureLocking PictureLocking
		{
			get { return picLocks; }
			set { picLocks = value; }
		}

		#endregion

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml( Core.Serialization.ReadContext context )
		{
			using( ReadContext reader = context.ReadAndSwitch( "cNvPicPr", DrawingConstants.DrawingNamespace, false ) )
			{
				// The default here is true. An element without the attribute reads as true, but a
				// newly constructed object starts with the field at false.
				this.PreferRelativeResize = reader.GetOptionalBoolean( "preferRelativeResize", true );
				this.PictureLocking = reader.ReadOptionalElement<PictureLocking>( "picLocks" );
				reader.WarnIf( new string[] { "relativeResize" } );
				reader.WarnIf(new string[] { "ext" });
			}
		}

		void IOfficeXmlSerializable.WriteXml( Core.Serialization.WriteContext context )
		{
			using( WriteContext writer = context.WriteAndSwitch( "cNvPicPr", DrawingConstants.DrawingNamespace) )
			{
				writer.SetOptionalBoolean( "preferRelativeResize", PreferRelativeResize, true );
				writer.WriteOptionalElement( this.PictureLocking );
				writer.WarnIf( new string[] { "relativeResize" } );
				writer.WarnIf(new string[] { "ext" });
			}
		}

		#endregion
	}
}
