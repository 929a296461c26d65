/*
 * Holds the non-visual properties of a graphic frame, which amount only to optional frame locks.
 * It round-trips them as a cNvGraphicFramePr element. The locks are an optional graphicFrameLocks
 * child, and both directions then pass an ext name to WarnIf after the locks.
 */
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	public class NonVisualGraphicFrameProperties: IOfficeXmlSerializable
	{
		#region Public Properties

		GraphicalObjectFrameLocking graphicFrameLocks;
		
		public GraphicalObjectFrameLocking GraphicalObjectFrameLocking
		{
			get { return graphicFrameLocks; }
			set { graphicFrameLocks = value; }
		}

		#endregion

		#region IOfficeXmlSerializable Members

		void IOfficeXmlSerializable.ReadXml( Core.Serialization.ReadContext context )
		{
			using(ReadContext reader = context.Read("cNvGraphicFramePr"))
			{
				this.GraphicalObjectFrameLocking = reader.ReadOptionalElement<GraphicalObjectFrameLocking>( "graphicFrameLocks" );

				reader.WarnIf(new string[] { "ext" });
			}
		}

		void IOfficeXmlSerializable.WriteXml( Core.Serialization.WriteContext context )
		{
			using(WriteContext writer = context.Write("cNvGraphicFramePr"))
			{
				writer.WriteOptionalElement(this.GraphicalObjectFrameLocking);
				writer.WarnIf(new string[] { "ext" });
			}
		}

		#endregion
	}
}
