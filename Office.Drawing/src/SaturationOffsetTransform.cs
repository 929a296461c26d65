using System.Windows.Media;

namespace Office.Drawing
{
	/// <summary>
	/// A color transform that specifies an adjustment to the saturation value of a color, in percentage points.
	/// </summary>
	/// <remarks>
	/// A positive percentage adjustment value indicates the saturation should be increased by the absolute value of the percentage, while a negative
	/// percentage adjustment value indicates the saturation should be decreased by the absolute value of the percentage
	/// </remarks>
	public partial class SaturationOffsetTransform : PercentTransform
	{
		/// <summary>
		/// The name of the element in Open XML.
		/// </summary>
		protected override string XmlName
		{
			// This must equal the "satOff" case in ColorTransform.ReadTransform, or a written
			// element cannot be read back as this type.
			get { return "satOff"; }
		}

		/// <summary>
		/// Adds the ratio to the saturation.
		/// </summary>
		public override Color Apply(Color c)
		{
			HslColor hslColor = c;
			hslColor.S = hslColor.S + Ratio;
			return hslColor;
		}
	}
}
