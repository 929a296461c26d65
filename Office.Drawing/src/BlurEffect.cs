using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Blurs the object by a radius; grow says whether the bounds grow with the blur.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.15</para>
	public class BlurEffect : Effect
	{
		bool grow = true;

		/// <summary>
		/// The radius in EMU as read; 0 is left out on write.
		/// </summary>
		public long Radius { get; set; }

		public bool Grow
		{
			get { return grow; }
			set { grow = value; }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("blur"))
			{
				Radius = r.GetOptionalInteger64("rad", 0L);
				Grow = r.GetOptionalBoolean("grow", true);
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("blur"))
			{
				w.SetOptionalInteger64("rad", Radius, 0L);
				w.SetOptionalBoolean("grow", Grow, true);
			}
		}
	}
}
