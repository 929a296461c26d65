using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// The properties of a table cell (tcPr): margins, text direction and anchoring, the lines of
	/// its edges and diagonals, and its fill. The 3D settings and the headers are not kept.
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.3.17</para>
	internal class TableCellProperties : IOfficeXmlSerializable
	{
		internal const string xmlName = "tcPr";

		/// <summary>
		/// Margins in EMU with the schema defaults: 0.1 inch left and right, 0.05 inch top and
		/// bottom; a default margin is left out on write.
		/// </summary>
		int marL = 91440;
		int marR = 91440;
		int marT = 45720;
		int marB = 45720;

		public int LeftMargin { get { return marL; } set { marL = value; } }
		public int RightMargin { get { return marR; } set { marR = value; } }
		public int TopMargin { get { return marT; } set { marT = value; } }
		public int BottomMargin { get { return marB; } set { marB = value; } }
		public TextVerticalType? Vertical { get; set; }
		public TextAnchoringType? Anchor { get; set; }
		public bool? AnchorCenter { get; set; }
		public string HorizontalOverflow { get; set; }
		public LineProperties LeftLine { get; set; }
		public LineProperties RightLine { get; set; }
		public LineProperties TopLine { get; set; }
		public LineProperties BottomLine { get; set; }
		public LineProperties TopLeftToBottomRightLine { get; set; }
		public LineProperties BottomLeftToTopRightLine { get; set; }
		public FillProperties FillProperties { get; set; }

		public void ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read(xmlName))
			{
				LeftMargin = c.GetOptionalInteger("marL", 91440);
				RightMargin = c.GetOptionalInteger("marR", 91440);
				TopMargin = c.GetOptionalInteger("marT", 45720);
				BottomMargin = c.GetOptionalInteger("marB", 45720);
				Vertical = c.GetOptionalEnum<TextVerticalType>("vert");
				Anchor = c.GetOptionalEnum<TextAnchoringType>("anchor");
				AnchorCenter = c.GetOptionalBoolean("anchorCtr");
				HorizontalOverflow = c.GetOptionalString("horzOverflow");
				LeftLine = c.ReadOptionalElementAs<LineProperties>("lnL");
				RightLine = c.ReadOptionalElementAs<LineProperties>("lnR");
				TopLine = c.ReadOptionalElementAs<LineProperties>("lnT");
				BottomLine = c.ReadOptionalElementAs<LineProperties>("lnB");
				TopLeftToBottomRightLine = c.ReadOptionalElementAs<LineProperties>("lnTlToBr");
				BottomLeftToTopRightLine = c.ReadOptionalElementAs<LineProperties>("lnBlToTr");
				c.WarnIf("cell3D");
				FillProperties = FillProperties.ReadFillProperties(c);
				c.WarnIf("headers", "extLst");
			}
		}

		public void WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write(xmlName))
			{
				c.SetOptionalInteger("marL", LeftMargin, 91440);
				c.SetOptionalInteger("marR", RightMargin, 91440);
				c.SetOptionalInteger("marT", TopMargin, 45720);
				c.SetOptionalInteger("marB", BottomMargin, 45720);
				c.SetOptionalEnum("vert", Vertical);
				c.SetOptionalEnum("anchor", Anchor);
				c.SetOptionalBoolean("anchorCtr", AnchorCenter);
				c.SetOptionalString("horzOverflow", HorizontalOverflow);
				c.WriteOptionalElementAs(LeftLine, "lnL");
				c.WriteOptionalElementAs(RightLine, "lnR");
				c.WriteOptionalElementAs(TopLine, "lnT");
				c.WriteOptionalElementAs(BottomLine, "lnB");
				c.WriteOptionalElementAs(TopLeftToBottomRightLine, "lnTlToBr");
				c.WriteOptionalElementAs(BottomLeftToTopRightLine, "lnBlToTr");
				c.WriteOptionalElement(FillProperties);
			}
		}
	}
}
