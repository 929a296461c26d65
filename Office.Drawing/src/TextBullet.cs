using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A type of bullet to apply a list of text.
	/// </summary>
	public abstract class TextBullet : IOfficeXmlSerializable
	{
		internal abstract void ReadXmlCore(ReadContext context);

		internal abstract void WriteXmlCore(WriteContext context);

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			this.ReadXmlCore(context);
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			this.WriteXmlCore(context);
		}

		/// <summary>
		/// The bullet objects are built directly and read through ReadXmlCore, not through
		/// ReadElement. Unlisted names return null and nothing is read.
		/// </summary>
		internal static TextBullet ReadBullet(ReadContext c)
		{
			switch (c.ReaderLocalName)
			{
				case "buNone":
					TextNoBullet b0 = new TextNoBullet();
					b0.ReadXmlCore(c);
					return b0;
				case "buChar":
					TextCharBullet b1 = new TextCharBullet();
					b1.ReadXmlCore(c);
					return b1;
				case "buAutoNum":
					TextAutonumberBullet b2 = new TextAutonumberBullet();
					b2.ReadXmlCore(c);
					return b2;
				case "buBlip":
					TextBlipBullet b3 = new TextBlipBullet();
					b3.ReadXmlCore(c);
					return b3;
				default:
					return null;
			}
		}
	}
}
