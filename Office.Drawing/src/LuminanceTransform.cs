using System.Windows.Media;

namespace Office.Drawing
{
	/// <summary>
	/// Sets the luminance of the colour to the transform's ratio.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.2.3.19</para>
	public class LuminanceTransform : PercentTransform
	{
		protected override string XmlName
		{
			get { return "lum"; }
		}

		public override Color Apply(Color c)
		{
			HslColor hslColor = c;
			hslColor.L = Ratio;
			return hslColor;
		}
	}
}
