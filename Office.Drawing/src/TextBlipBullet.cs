using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A picture as bullet (buBlip).
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.2.4.2</para>
	public class TextBlipBullet : TextBullet
	{
		public Blip Blip { get; set; }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.Read("buBlip"))
			{
				Blip = c.ReadElement<Blip>();
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext c = context.Write("buBlip"))
			{
				c.WriteElement(Blip);
			}
		}
	}
}
