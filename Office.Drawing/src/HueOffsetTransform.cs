using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Shifts the hue of the colour by an angle; like HueTransform it keeps the raw val, in
	/// 60000ths of a degree.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.2.3.15</para>
	public class HueOffsetTransform : ColorTransform
	{
		private int angle;

		public int Angle
		{
			get { return angle; }
			set { angle = value; }
		}

		public override Color Apply(Color c)
		{
			HslColor hslColor = c;
			hslColor.H += Angle / 60000.0;
			return hslColor;
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (var p = context.Read("hueOff"))
			{
				Angle = p.GetInteger("val");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (var p = context.Write("hueOff"))
			{
				p.SetInteger("val", Angle);
			}
		}
	}
}
