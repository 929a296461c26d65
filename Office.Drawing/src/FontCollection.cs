using System.Collections.Generic;
using System.Windows.Media;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// The fonts of one kind of text in a font scheme (majorFont, minorFont) or a table style:
	/// the latin, east asian and complex script fonts and the fonts for single scripts.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.4.1.24</para>
	public class FontCollection : IOfficeXmlSerializableAs
	{
		readonly List<SupplementalFont> fonts = new List<SupplementalFont>();

		public FontFamily Latin { get; set; }

		/// <summary>
		/// The east asian and complex script fonts are kept as read, since themes often give them
		/// an empty typeface.
		/// </summary>
		public TextFont EastAsian { get; set; }

		public TextFont ComplexScript { get; set; }

		public List<SupplementalFont> Fonts
		{
			get { return fonts; }
		}

		void IOfficeXmlSerializableAs.ReadXmlAs(string name, ReadContext context)
		{
			using (ReadContext c = context.Read(name))
			{
				Latin = TextFont.ReadFontfamily("latin", c);
				EastAsian = c.ReadElementAs<TextFont>("ea");
				ComplexScript = c.ReadElementAs<TextFont>("cs");
				fonts.Clear();
				fonts.AddRange(c.ReadOptionalWhile<SupplementalFont>("font"));
				c.WarnIf("extLst");
			}
		}

		void IOfficeXmlSerializableAs.WriteXmlAs(string name, WriteContext context)
		{
			using (WriteContext c = context.Write(name))
			{
				TextFont.WriteFontFamily(Latin, "latin", c);
				c.WriteElementAs(EastAsian, "ea");
				c.WriteElementAs(ComplexScript, "cs");
				c.WriteElements(fonts);
			}
		}
	}
}
