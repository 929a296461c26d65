using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// The three schemes that make up a theme (themeElements).
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.6.10</para>
	public class BaseStyles : IOfficeXmlSerializable
	{
		public ColorScheme ColorScheme { get; set; }

		public FontScheme FontScheme { get; set; }

		public FormatScheme FormatScheme { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("themeElements"))
			{
				ColorScheme = c.ReadElement<ColorScheme>();
				FontScheme = c.ReadElement<FontScheme>();
				FormatScheme = c.ReadElement<FormatScheme>();
				c.WarnIf("extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("themeElements"))
			{
				c.WriteElement(ColorScheme);
				c.WriteElement(FontScheme);
				c.WriteElement(FormatScheme);
			}
		}
	}
}
