using System.Windows.Media;
namespace Office.Drawing
{
	/// <summary>
	/// Percentage transform that adjusts the green channel.
	/// </summary>
	public class GreenTransform : PercentTransform
	{
		public GreenTransform()
		{
		}

		protected override string XmlName
		{
			get
			{
				return "green";
			}
		}

		/// <summary>
		/// Sets the linear green component to the ratio.
		/// </summary>
		public override Color Apply(Color c)
		{
			return Color.FromScRgb(c.ScA, c.ScR, (float)Ratio, c.ScB);
		}
	}
}
