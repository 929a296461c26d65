/*
 * Holds a default paragraph-properties entry and one entry for each list level from 1 to 9, plus
 * an extension list, under an element named by the caller. Reading enters that element in the
 * DrawingML main namespace, then asks for defPPr, lvl1pPr through lvl9pPr, and extLst, in that
 * order. Writing switches to DrawingConstants.DrawingNamespace and emits the same children in the
 * same order.
 */
using System.Windows;
using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	public class TextListStyle : IOfficeXmlSerializableAs
	{
		/// <summary>
		/// Backs the TextParagraphProperties property and maps to the defPPr child.
		/// </summary>
		TextParagraphProperties defPPr;
		TextParagraphProperties level4pPr;
		TextParagraphProperties level5pPr;
		TextParagraphProperties level6pPr;
		TextParagraphProperties level8pPr;
		TextParagraphProperties lvl1pPr;
		TextParagraphProperties lvl2pPr;
		TextParagraphProperties lvl3pPr;
		TextParagraphProperties lvl7pPr;
		TextParagraphProperties lvl9pPr;
		/// <summary>
		/// This has no public property; it is kept only so that an extLst that was read is written
		/// back out.
		/// </summary>
		OfficeArtExtensionList _extLst;

		public TextParagraphProperties TextParagraphProperties
		{
			get { return defPPr; }
			set { defPPr = value; }
		}

		public TextParagraphProperties Level1pPr
		{
			get { return lvl1pPr; }
			set { lvl1pPr = value; }
		}

		public TextParagraphProperties Level2pPr
		{
			get { return lvl2pPr; }
			set { lvl2pPr = value; }
		}

		public TextParagraphProperties Level3pPr
		{
			get { return lvl3pPr; }
			set { lvl3pPr = value; }
		}

		public TextParagraphProperties Level4pPr
		{
			get { return level4pPr; }
			set { level4pPr = value; }
		}

		public TextParagraphProperties Level5pPr
		{
			get { return level5pPr; }
			set { level5pPr = value; }
		}

		public TextParagraphProperties Level6pPr
		{
			get { return level6pPr; }
			set { level6pPr = value; }
		}

		public TextParagraphProperties Level7pPr
		{
			get { return lvl7pPr; }
			set { lvl7pPr = value; }
		}

		public TextParagraphProperties Level8pPr
		{
			get { return level8pPr; }
			set { level8pPr = value; }
		}

		public TextParagraphProperties Level9pPr
		{
			get { return lvl9pPr; }
			set { lvl9pPr = value; }
		}

		#region IOfficeXmlSerializableAs Members

		void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
		{
			// The namespace is given here as a literal URI, while the writer takes it from
			// DrawingConstants.DrawingNamespace.
			using (ReadContext r = context.ReadAndSwitch(name, "http://schemas.openxmlformats.org/drawingml/2006/main", false))
			{
				// Both the property and the type are named TextParagraphProperties; this call
				// resolves to the type's static ReadTextParagraphProperties. Each entry is
				// requested with its own element name.
				TextParagraphProperties = TextParagraphProperties.ReadTextParagraphProperties("defPPr", r);
				Level1pPr = TextParagraphProperties.ReadTextParagraphProperties("lvl1pPr", r);
				Level2pPr = TextParagraphProperties.ReadTextParagraphProperties("lvl2pPr", r);
				Level3pPr = TextParagraphProperties.ReadTextParagraphProperties("lvl3pPr", r);
				Level4pPr = TextParagraphProperties.ReadTextParagraphProperties("lvl4pPr", r);
				Level5pPr = TextParagraphProperties.ReadTextParagraphProperties("lvl5pPr", r);
				Level6pPr = TextParagraphProperties.ReadTextParagraphProperties("lvl6pPr", r);
				Level7pPr = TextParagraphProperties.ReadTextParagraphProperties("lvl7pPr", r);
				Level8pPr = TextParagraphProperties.ReadTextParagraphProperties("lvl8pPr", r);
				Level9pPr = TextParagraphProperties.ReadTextParagraphProperties("lvl9pPr", r);

				_extLst = r.ReadOptionalElement<OfficeArtExtensionList>("extLst");
			}
		}

		void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
		{
			using (WriteContext w = context.WriteAndSwitch(name, DrawingConstants.DrawingNamespace))
			{
				// Child order matches the reader: defPPr, levels 1 to 9, then extLst.
				w.WriteOptionalElementAs(this.TextParagraphProperties, "defPPr");
				w.WriteOptionalElementAs(Level1pPr, "lvl1pPr");
				w.WriteOptionalElementAs(Level2pPr, "lvl2pPr");
				w.WriteOptionalElementAs(Level3pPr, "lvl3pPr");
				w.WriteOptionalElementAs(Level4pPr, "lvl4pPr");
				w.WriteOptionalElementAs(Level5pPr, "lvl5pPr");
				w.WriteOptionalElementAs(Level6pPr, "lvl6pPr");
				w.WriteOptionalElementAs(Level7pPr, "lvl7pPr");
				w.WriteOptionalElementAs(Level8pPr, "lvl8pPr");
				w.WriteOptionalElementAs(Level9pPr, "lvl9pPr");
				w.WriteOptionalElement(_extLst);
			}
		}
		#endregion
	}
}
