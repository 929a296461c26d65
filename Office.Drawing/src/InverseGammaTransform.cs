using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Inverse gamma transform carries no value; it round-trips as an empty "invGamma" element.
	/// </summary>
	class InverseGammaTransform : ColorTransform
	{
		#region ColorTransform implementation

		internal override void ReadXmlCore(ReadContext context)
		{
			using (context.Read("invGamma"))
			{
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (context.Write("invGamma"))
			{
			}
		}

		#endregion


		/// <summary>
		/// Gives the inverse sRGB gamma shift of the colour: each channel is decoded to linear.
		/// </summary>
		public override Color Apply(Color c)
		{
			return Color.FromArgb(c.A, FromGamma(c.R), FromGamma(c.G), FromGamma(c.B));
		}

		static byte FromGamma(byte v)
		{
			double s = v / 255.0;
			return HslColor.ToByte(s <= 0.04045 ? s / 12.92 : System.Math.Pow((s + 0.055) / 1.055, 2.4));
		}
	}
}
