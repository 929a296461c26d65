namespace Office.Drawing
{
	using Office.Core.Serialization;

	/// <summary>
	/// A vector in three dimensions, all components required 64-bit attributes, written under
	/// the name the caller gives (norm, up).
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.5.13</para>
	class Vector3D : IOfficeXmlSerializableAs
	{
		#region IOfficeXmlSerializableAs Members

		public void ReadXmlAs(string name, ReadContext context)
		{
			using (var c = context.Read(name))
			{
				this.dx = c.GetInteger64("dx");
				this.dy = c.GetInteger64("dy");
				this.dz = c.GetInteger64("dz");
			}
		}

		public void WriteXmlAs(string name, WriteContext context)
		{
			using (var c = context.Write(name))
			{
				c.SetInteger64("dx", dx);
				c.SetInteger64("dy", dy);
				c.SetInteger64("dz", dz);
			}
		}

		#endregion

		long dx;
		long dy;
		long dz;
	}
}
