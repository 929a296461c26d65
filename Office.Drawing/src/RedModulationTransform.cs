using System.Windows.Media;

namespace Office.Drawing
{
	/// <summary>
	/// Multiplies the linear red component of the colour by the transform's ratio.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.2.3.24</para>
	public class RedModulationTransform : PercentTransform
	{
		protected override string XmlName
		{
			get { return "redMod"; }
		}

		public override Color Apply(Color c)
		{
			return Color.FromScRgb(c.ScA, (float)(c.ScR * Ratio), c.ScG, c.ScB);
		}
	}
}
