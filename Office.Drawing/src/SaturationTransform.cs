using System.Windows.Media;

namespace Office.Drawing
{
	/// <summary>
	/// A color transform that specifies an adjustment to the saturation value of a color, in percentage points.
	/// </summary>
	public partial class SaturationTransform : PercentTransform
	{
		/// <summary>
		/// The name of the element in Open XML.
		/// </summary>
		protected override string XmlName
		{
			// This must equal the "sat" case in ColorTransform.ReadTransform.
			get { return "sat"; }
		}

		/// <summary>
		/// Sets the saturation to the ratio.
		/// </summary>
		public override Color Apply(Color c)
		{
			HslColor hslColor = c;
			hslColor.S = Ratio;
			return hslColor;
		}
	}
}
