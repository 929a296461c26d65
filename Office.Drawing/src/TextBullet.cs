/*
 * Base for the bullet kinds. It picks the concrete kind from the current element name, and both
 * interface methods forward to the abstract ReadXmlCore and WriteXmlCore that each subclass
 * implements.
 */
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
		/// Each known kind is created directly and reads itself from the same context. Any element
		/// name other than buNone, buChar, buAutoNum or buBlip returns null.
		/// </summary>
		internal static TextBullet ReadBullet(ReadContext c)
		{
			switch (c.ReaderLocalName)
			{
				case "buNone":
					TextNoBullet noBullet = new TextNoBullet();
					noBullet.ReadXmlCore(c);
					return noBullet;
				case "buChar":
					TextCharBullet charBullet = new TextCharBullet();
					charBullet.ReadXmlCore(c);
					return charBullet;
				case "buAutoNum":
					TextAutonumberBullet autonumberBullet = new TextAutonumberBullet();
					autonumberBullet.ReadXmlCore(c);
					return autonumberBullet;
				case "buBlip":
					TextBlipBullet blipBullet = new TextBlipBullet();
					blipBullet.ReadXmlCore(c);
					return blipBullet;
				default:
					return null;
			}
		}
	}
}
