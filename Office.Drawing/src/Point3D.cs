/*
 * Holds a three-dimensional point as three 64-bit integer attributes x, y and z on an element
 * named by the caller; the coordinates have no accessors and are reachable only through read and
 * write.
 */
namespace Office.Drawing
{
	using Office.Core.Serialization;

	class Point3D : IOfficeXmlSerializableAs
	{
		#region IOfficeXmlSerializableAs Members

		public void ReadXmlAs(string name, ReadContext context)
		{
			using (var c = context.Read(name))
			{
				this.x = c.GetInteger64("x");
				this.y = c.GetInteger64("y");
				this.z = c.GetInteger64("z");
			}
		}

		public void WriteXmlAs(string name, WriteContext context)
		{
			using (var c = context.Write(name))
			{
				c.SetInteger64("x", x);
				c.SetInteger64("y", y);
				c.SetInteger64("z", z);
			}
		}

		#endregion

		long x;
		long y;
		long z;
	}
}
