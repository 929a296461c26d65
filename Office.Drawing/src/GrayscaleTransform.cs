using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Turns the colour into the grey of the same brightness; the element carries no data.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.2.3.10</para>
	public class GrayscaleTransform : ColorTransform
	{
		/// <summary>
		/// Uses the usual luma weights 0.3, 0.59 and 0.11 and keeps alpha.
		/// </summary>
		public override Color Apply(Color c)
		{
			byte v = HslColor.ToByte((0.3 * c.R + 0.59 * c.G + 0.11 * c.B) / 255);
			return Color.FromArgb(c.A, v, v, v);
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (context.Read("gray"))
			{
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (context.Write("gray"))
			{
			}
		}
	}
}
