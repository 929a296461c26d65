/*
 * Colour transform that scales a colour's alpha by the percent ratio and leaves red, green and
 * blue unchanged; it serializes as alphaMod.
 */
namespace Office.Drawing
{
	using System.Windows.Media;
	using Office.Core.Serialization;

	class AlphaModulationTransform : PercentTransform
	{
		protected override string XmlName
		{
			get { return "alphaMod"; }
		}

		/// <summary>
		/// Multiplies alpha by the ratio.
		/// </summary>
		public override Color Apply(Color c)
		{
			return Color.FromArgb(HslColor.ToByte(c.A / 255.0 * Ratio), c.R, c.G, c.B);
		}
	}
}
