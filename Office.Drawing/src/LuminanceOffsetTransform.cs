using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A color transform that specifies an adjustment to the luminance offset value, in 1000ths of a percent.
	/// </summary>
	/// <remarks>
	/// A positive percentage adjustment value indicates the luminance should be increased
	/// by the absolute value of the percentage, while a negative percentage adjustment value indicates the luminance should be decreased
	/// by the absolute value of the percentage.
	/// </remarks>
	/// <para>ECMA-376 Part 1:20.1.2.3.21</para>
	public class LuminanceOffsetTransform : PercentTransform
	{
		/// <summary>
		/// The name of the element in Open XML.
		/// </summary>
		protected override string XmlName
		{
			get { return "lumOff"; }
		}

		/// <summary>
		/// Applies the color transform to a supplied color.
		/// </summary>
		public override Color Apply(Color c)
		{
			// The colour is returned unchanged. Value is kept so the element survives a read and
			// write.
			return c;
		}
	}
}
