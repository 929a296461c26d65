using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// An extra colour scheme of a theme with the colour mapping that goes with it
	/// (extraClrScheme).
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.6.4</para>
	public class ColorSchemeAndMapping : IOfficeXmlSerializable
	{
		public ColorScheme ColorScheme { get; set; }

		public ColorMapping ColorMapping { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("extraClrScheme"))
			{
				ColorScheme = c.ReadElement<ColorScheme>();
				ColorMapping = c.ReadOptionalElementAs<ColorMapping>("clrMap");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("extraClrScheme"))
			{
				c.WriteElement(ColorScheme);
				c.WriteOptionalElementAs(ColorMapping, "clrMap");
			}
		}
	}
}
