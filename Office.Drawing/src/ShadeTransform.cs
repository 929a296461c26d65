using System.Windows.Media;

namespace Office.Drawing
{
	/// <summary>
	/// A darker version of the colour: a 10% shade keeps 10% of the colour and mixes in 90%
	/// black, done on the linear components.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.2.3.31</para>
	public class ShadeTransform : PercentTransform
	{
		public ShadeTransform()
		{
		}

		public ShadeTransform(double value)
			: base(value)
		{
		}

		protected override string XmlName
		{
			get { return "shade"; }
		}

		public override Color Apply(Color c)
		{
			float ratio = (float)Ratio;
			return Color.FromScRgb(c.ScA, c.ScR * ratio, c.ScG * ratio, c.ScB * ratio);
		}
	}
}
