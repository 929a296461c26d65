using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A path "close" command with no data; it is an empty element either way.
	/// </summary>
	internal class Path2DClose : PathElement
	{
		/// <summary>
		/// Closing draws no segment of its own: whoever draws the path closes the figure.
		/// </summary>
		public override PathSegment Segment
		{
			get { return null; }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (context.Read("close"))
			{
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (context.Write("close"))
			{
			}
		}
	}
}
