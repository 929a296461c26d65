using System.Windows.Media;

namespace Office.Drawing
{
	/// <summary>
	/// A lighter version of the colour: a 10% tint keeps 10% of the colour and mixes in 90%
	/// white.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.2.3.34</para>
	public class TintTransform : PercentTransform
	{
		public TintTransform()
		{
		}

		public TintTransform(double value)
			: base(value)
		{
		}

		protected override string XmlName
		{
			get { return "tint"; }
		}

		public override Color Apply(Color c)
		{
			return CalculateTint(c, 1 - Ratio);
		}

		/// <summary>
		/// Applies a spreadsheet tint, from -1 to 1, to the luminance of the colour: a negative
		/// tint darkens by that share (L * (1 + tint)), a positive one lightens by that share
		/// towards white (L * (1 - tint) + tint). Hue, saturation and alpha are kept.
		/// </summary>
		public static Color CalculateTint(Color c, double tint)
		{
			HslColor hslColor = c;
			if (tint < 0)
			{
				hslColor.L = hslColor.L * (1 + tint);
			}
			else
			{
				hslColor.L = hslColor.L * (1 - tint) + tint;
			}
			return hslColor;
		}
	}
}
