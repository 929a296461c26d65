/*
 * Reads and writes a backdrop element made of an anchor point, a normal vector, an up vector and
 * an extension list. Both methods visit these children in the same order, so writing after a read
 * keeps the element order.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	internal class Backdrop : IOfficeXmlSerializable
	{
		internal const string xmlName = "backdrop";

		#region IOfficeXmlSerializable Members

		Point3D anchor;
		Vector3D norm;
		Vector3D up;
		OfficeArtExtensionList extLst;

		public void ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read(Backdrop.xmlName))
			{
				this.anchor = c.ReadElementAs<Point3D>("anchor");
				this.norm = c.ReadElementAs<Vector3D>("norm");
				this.up = c.ReadElementAs<Vector3D>("up");
				// Only extLst is read as optional; the three geometry children are required.
				this.extLst = c.ReadOptionalElement<OfficeArtExtensionList>("extLst");
			}
		}

		public void WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write(Backdrop.xmlName))
			{
				c.WriteElementAs<Point3D>(this.anchor, "anchor");
				c.WriteElementAs<Vector3D>(this.norm, "norm");
				c.WriteElementAs<Vector3D>(this.up, "up");
				c.WriteOptionalElement(this.extLst);
			}
		}

		#endregion
	}
}
