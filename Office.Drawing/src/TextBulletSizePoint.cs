using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Size of the bullet in hundredths of a point (buSzPts).
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.2.4.11</para>
	public class TextBulletSizePoint : TextBulletSize
	{
		public int Size { get; set; }

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.Read("buSzPts"))
			{
				this.Size = c.GetInteger("val");
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext c = context.Write("buSzPts"))
			{
				c.SetInteger("val", this.Size);
			}
		}
	}
}
