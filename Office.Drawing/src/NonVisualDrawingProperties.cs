using Office.Core.Serialization;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// Non-visual properties every drawing object has (cNvPr): its id and name, a description, a
	/// hidden flag and the hyperlinks on click and on hover.
	/// </summary>
	/// <para>ECMA-376 Part 1:20.1.2.2.8</para>
	public class NonVisualDrawingProperties : IOfficeXmlSerializable
	{
		public int Id { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }

		public string Title { get; set; }

		public bool Hidden { get; set; }

		public Hyperlink HyperlinkClick { get; set; }

		public Hyperlink HyperlinkHover { get; set; }

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext reader = context.ReadAndSwitch("cNvPr", DrawingConstants.DrawingNamespace, false))
			{
				Id = reader.GetUIntegerAsInteger("id");
				Name = reader.GetString("name");
				Description = reader.GetOptionalString("descr");
				Hidden = reader.GetOptionalBoolean("hidden", false);
				Title = reader.GetOptionalString("title");
				HyperlinkClick = reader.ReadOptionalElementAs<Hyperlink>("hlinkClick");
				HyperlinkHover = reader.ReadOptionalElementAs<Hyperlink>("hlinkHover");
				reader.WarnIf("extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext writer = context.WriteAndSwitch("cNvPr", DrawingConstants.DrawingNamespace))
			{
				writer.SetUIntegerAsInteger("id", Id);
				writer.SetString("name", Name ?? string.Empty);
				writer.SetOptionalString("descr", Description);
				writer.SetOptionalBoolean("hidden", Hidden, false);
				writer.SetOptionalString("title", Title);
				writer.WriteOptionalElementAs(HyperlinkClick, "hlinkClick");
				writer.WriteOptionalElementAs(HyperlinkHover, "hlinkHover");
			}
		}
	}
}
