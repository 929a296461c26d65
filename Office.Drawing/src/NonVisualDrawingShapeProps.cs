/*
 * Holds shape-level non-visual settings, a text-box flag and optional shape locks, and round-trips
 * them as cNvSpPr in the drawing namespace. txBox defaults to false in both directions. spLocks is
 * read and written as an optional child. After those, the reader and the writer each pass an ext
 * name to WarnIf, so the two methods follow the same order.
 */
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	public class NonVisualDrawingShapeProps : IOfficeXmlSerializable
	{
		#region Public Properties

		ShapeLocking spLocks;
		bool txBox;

		public bool TxBox
		{
			get { return txBox; }
			set { txBox = value; }
		}
	
		public ShapeLocking Locking
		{
			get { return spLocks; }
			set { spLocks = value; }
		}

		#endregion

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml( ReadContext context )
		{
			using( ReadContext reader = context.ReadAndSwitch( "cNvSpPr", DrawingConstants.DrawingNamespace, false ) )
			{
				TxBox = reader.GetOptionalBoolean( "txBox", false );
				this.Locking = reader.ReadOptionalElement<ShapeLocking>( "spLocks" );
				reader.WarnIf( new string[] { "ext" } );
			}
		}

		void IOfficeXmlSerializable.WriteXml( WriteContext context )
		{
			using( WriteContext writer = context.WriteAndSwitch( "cNvSpPr", DrawingConstants.DrawingNamespace ) )
			{
				writer.SetOptionalBoolean( "txBox", txBox, false );
				writer.WriteOptionalElement( this.Locking );
				writer.WarnIf( new string[] { "ext" } );
			}
		}

		#endregion
	}
}
