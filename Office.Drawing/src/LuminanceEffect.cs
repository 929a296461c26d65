using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Changes brightness and contrast, both in thousandths of a percent and 0 by default.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.42</para>
	public class LuminanceEffect : Effect
	{
		public int Brightness { get; set; }

		public int Contrast { get; set; }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("lum"))
			{
				Brightness = r.GetOptionalInteger("bright", 0);
				Contrast = r.GetOptionalInteger("contrast", 0);
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("lum"))
			{
				w.SetOptionalInteger("bright", Brightness, 0);
				w.SetOptionalInteger("contrast", Contrast, 0);
			}
		}
	}
}
