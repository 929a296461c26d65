using System.Windows.Media;

namespace Office.Drawing
{
	using Office.Core.Serialization;

	/// <summary>
	/// Gamma transform with no data; the element is empty in both directions.
	/// </summary>
	class GammaTransform : ColorTransform
	{
		internal override void ReadXmlCore(ReadContext context)
		{
			using(var c = context.Read("gamma")) { }
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using(var c = context.Write("gamma")) { }
		}

		/// <summary>
		/// Gives the sRGB gamma shift of the colour: each channel is taken as linear and encoded.
		/// </summary>
		public override Color Apply(Color c)
		{
			return Color.FromArgb(c.A, ToGamma(c.R), ToGamma(c.G), ToGamma(c.B));
		}

		static byte ToGamma(byte v)
		{
			double l = v / 255.0;
			return HslColor.ToByte(l <= 0.0031308 ? l * 12.92 : 1.055 * System.Math.Pow(l, 1 / 2.4) - 0.055);
		}
	}
}
