using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// The camera of a 3D scene: a preset, an optional field of view and zoom, and an optional
	/// rotation.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.5.5</para>
	public class Camera : IOfficeXmlSerializable
	{
		int zoom = 100000;

		public PresetCameraType Preset { get; set; }

		/// <summary>
		/// Field of view in 60000ths of a degree, or null when not given.
		/// </summary>
		public int? FieldOfView { get; set; }

		/// <summary>
		/// Zoom in thousandths of a percent; 100000 is no zoom and is left out on write.
		/// </summary>
		public int Zoom
		{
			get { return zoom; }
			set { zoom = value; }
		}

		public SphereCoordinates Rotation { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext r = context.Read("camera"))
			{
				Preset = r.GetEnum<PresetCameraType>("prst");
				FieldOfView = r.GetOptionalInteger("fov");
				Zoom = r.GetOptionalInteger("zoom", 100000);
				Rotation = r.ReadOptionalElement<SphereCoordinates>("rot");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext w = context.Write("camera"))
			{
				w.SetEnum("prst", Preset);
				w.SetOptionalInteger("fov", FieldOfView);
				w.SetOptionalInteger("zoom", Zoom, 100000);
				w.WriteOptionalElement(Rotation);
			}
		}
	}
}
