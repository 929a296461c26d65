using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A rotation given as latitude, longitude and revolution (rot), each in 60000ths of a
	/// degree as read.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.5.11</para>
	public class SphereCoordinates : IOfficeXmlSerializable
	{
		public int Latitude { get; set; }

		public int Longitude { get; set; }

		public int Revolution { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext r = context.Read("rot"))
			{
				Latitude = r.GetInteger("lat");
				Longitude = r.GetInteger("lon");
				Revolution = r.GetInteger("rev");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext w = context.Write("rot"))
			{
				w.SetInteger("lat", Latitude);
				w.SetInteger("lon", Longitude);
				w.SetInteger("rev", Revolution);
			}
		}
	}
}
