using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// No bullet for the paragraph (buNone); the element carries no data.
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.2.4.8</para>
	public class TextNoBullet : TextBullet
	{
		internal override void ReadXmlCore(ReadContext context)
		{
			using (context.Read("buNone"))
			{
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (context.Write("buNone"))
			{
			}
		}
	}
}
