using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A numbered bullet (buAutoNum): the numbering scheme, kept as written (for example
	/// "arabicPeriod"), and the number to start at.
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.2.4.1</para>
	public class TextAutonumberBullet : TextBullet
	{
		int startAt = 1;

		public string Scheme { get; set; }

		/// <summary>
		/// 1 when not given, and then left out on write.
		/// </summary>
		public int StartAt
		{
			get { return startAt; }
			set { startAt = value; }
		}

		internal override void ReadXmlCore(ReadContext context)
		{
			using (ReadContext c = context.Read("buAutoNum"))
			{
				Scheme = c.GetString("type");
				StartAt = c.GetOptionalInteger("startAt", 1);
			}
		}

		internal override void WriteXmlCore(WriteContext context)
		{
			using (WriteContext c = context.Write("buAutoNum"))
			{
				c.SetString("type", Scheme);
				c.SetOptionalInteger("startAt", StartAt, 1);
			}
		}
	}
}
