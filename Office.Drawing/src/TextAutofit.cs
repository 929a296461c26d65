/*
 * Base for the text autofit variants. ReadTextAutofit picks the subclass from the current
 * element's local name and lets that subclass read itself.
 */
using Office.Core.Serialization;

namespace Office.Drawing
{
	public abstract class TextAutofit : IOfficeXmlSerializable
	{
		internal abstract void ReadXmlCore (ReadContext context);
		internal abstract void WriteXmlCore (WriteContext context);
		void IOfficeXmlSerializable.ReadXml (ReadContext context) { ReadXmlCore (context); }
		void IOfficeXmlSerializable.WriteXml (WriteContext context) { WriteXmlCore (context); }

		/// <summary>
		/// Returns null for any name other than the three handled, so callers must check for null.
		/// </summary>
		internal static TextAutofit ReadTextAutofit (ReadContext c)
		{
			switch (c.ReaderLocalName) {
			case "normAutofit":
				var na = new TextNormalAutofit ();
				na.ReadXmlCore (c);
				return na;
			case "spAutoFit":
				var sa = new TextShapeAutofit ();
				sa.ReadXmlCore (c);
				return sa;
			case "noAutofit":
				var no = new TextNoAutofit ();
				no.ReadXmlCore (c);
				return no;
			}
			return null;
		}
	}
}
