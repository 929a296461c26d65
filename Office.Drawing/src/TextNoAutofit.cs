/*
 * Reads and writes an empty noAutofit element; the empty using blocks only open and close it,
 * because this choice carries no data.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	internal class TextNoAutofit : TextAutofit
	{
		internal override void ReadXmlCore(ReadContext context)
		{
			using (context.Read("noAutofit")) { }
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (context.Write("noAutofit")) { }
		}
	}
}
