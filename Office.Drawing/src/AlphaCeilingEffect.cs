using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Sets every alpha above zero to full; the element carries no data.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.8.2</para>
	public class AlphaCeilingEffect : Effect
	{
		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext r = context.Read("alphaCeiling"))
			{
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext w = context.Write("alphaCeiling"))
			{
			}
		}
	}
}
