using System.Windows.Media;

namespace Office.Drawing
{
	/// <summary>
	/// Multiplies HSL saturation by the transform's ratio; for example, S 0.5 with ratio 0.8 gives
	/// S 0.4.
	/// </summary>
	class SaturationModulationTransform : PercentTransform
	{
		#region override PercentTransform

		protected override string XmlName
		{
		  get { return "satMod"; }
		}

		/// <summary>
		/// Apply this <see cref="ColorTransform"/> to a color.
		/// </summary>
		/// <param name="c">The color to which this <see cref="ColorTransform"/> will be applied (note: this parameter is of type <see cref="Color"/> and not of type <see cref="System.Drawing.Color"/>)</param>
		/// <returns>the transformed color</returns>
		public override Color Apply( Color c )
		{
		  // The colour passes through HslColor both ways, so only saturation is scaled and hue and
		  // lightness are kept.
		  HslColor hslColor = c;
		  hslColor.S = hslColor.S * Ratio;
		  return hslColor;
		}
		#endregion
	}
}
