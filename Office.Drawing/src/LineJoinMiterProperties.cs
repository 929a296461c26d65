/*
 * Serializes a miter line join as a miter element whose only data is an optional integer lim
 * attribute. Both directions use 0 as the default, so a missing lim reads as 0.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	internal class LineJoinMiterProperties: LineJoinProperties
	{
		#region Public Properties

		int lim;

		public int Limit
		{
			get { return lim; }
			set { lim = value; }
		}

		#endregion

		#region Protected Methods

		internal override void ReadXmlCore( ReadContext context)
		{
			using( ReadContext reader = context.Read("miter"))
			{
				this.Limit = reader.GetOptionalInteger("lim", 0);
			}
		}

		internal override void WriteXmlCore( WriteContext context)
		{
			using( WriteContext writer = context.Write("miter"))
			{
				writer.SetOptionalInteger("lim", this.Limit, 0);
			}
		}

		#endregion
	}
}
