/*
 * Round-trips a legacyDrawing element in the compatibility namespace and keeps only its optional
 * spid attribute as a string. Reading and writing use the same qualified name, so the written
 * element matches the one read.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	internal sealed class LegacyDrawing : IOfficeXmlSerializable
	{
		const string xmlName = "legacyDrawing";

		#region IOfficeXmlSerializable Members

		string spid;

		public void ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read(Office.Drawing.Serialization.DrawingConstants.CompatibilityNamespace + LegacyDrawing.xmlName))
			{
				this.spid = c.GetOptionalString("spid");
			}
		}

		public void WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write(Office.Drawing.Serialization.DrawingConstants.CompatibilityNamespace + LegacyDrawing.xmlName))
			{
				c.SetOptionalString("spid", this.spid);
			}
		}

		#endregion
	}
}
