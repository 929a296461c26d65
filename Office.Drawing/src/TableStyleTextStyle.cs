/*
 * The text style of a table cell style, stored as tcTxStyle. It holds optional b and i settings,
 * then either a font collection or a font reference, then an optional colour and an optional
 * extension list. Reading and writing use that same order.
 */
using Office.Core;
using Office.Core.Serialization;
using Office.Drawing;

namespace Office.Drawing
{
	internal class TableStyleTextStyle : IOfficeXmlSerializable
	{
		private OnOffStyleType _b;
		private OfficeArtExtensionList _extLst;
		private OnOffStyleType _i;

		public void ReadXml(ReadContext context)
		{
			using (var r = context.Read(xmlName))
			{
				// A missing b or i reads as OnOffStyleType.Default, which is also the default the
				// writer passes.
				_b = r.GetOptionalEnum<OnOffStyleType>("b", OnOffStyleType.Default);
				_i = r.GetOptionalEnum<OnOffStyleType>("i", OnOffStyleType.Default);
				font = r.ReadOptionalElementAs<FontCollection>("font");
				// fontRef is read only when there is no font element, so after ReadXml at most one
				// of font and fontRef is set, and the write emits only that one.
				if (font == null)
					fontRef = r.ReadOptionalElement<FontReference>("fontRef");
				color = ColorBase.ReadOptionalColor(r);
				_extLst = r.ReadOptionalElement<OfficeArtExtensionList>("extLst");
			}
		}

		public void WriteXml(WriteContext context)
		{
			using (var w = context.Write(xmlName))
			{
				w.SetOptionalEnum<OnOffStyleType>("b", _b, OnOffStyleType.Default);
				w.SetOptionalEnum<OnOffStyleType>("i", _i, OnOffStyleType.Default);
				w.WriteOptionalElementAs(font, "font");
				w.WriteOptionalElement(fontRef);
				w.WriteOptionalElement(color);
				w.WriteOptionalElement(_extLst);
			}
		}

		private string xmlName = "tcTxStyle";
		private FontCollection font;
		private FontReference fontRef;
		private ColorBase color;
	}
}
