using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A path "close" command with no data; it is an empty element either way.
	/// </summary>
	internal class Path2DClose : PathElement
	{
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
