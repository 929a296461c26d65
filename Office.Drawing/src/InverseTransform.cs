using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Gives the inverse of the colour, each channel subtracted from full; alpha is kept. The
	/// element carries no data.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.2.3.17</para>
	public class InverseTransform : ColorTransform
	{
		public override Color Apply(Color c)
		{
			return Color.FromArgb(c.A, (byte)(255 - c.R), (byte)(255 - c.G), (byte)(255 - c.B));
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (context.Read("inv"))
			{
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (context.Write("inv"))
			{
			}
		}
	}
}
