using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using Office.Core.Serialization;
using Office.Drawing.Internals;
using Office.Drawing.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// How the text of a shape is laid out (bodyPr): rotation, overflow, vertical text, wrapping,
	/// insets, columns, anchoring, the text warp and autofit. An attribute left null is not
	/// written.
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.2.1.1</para>
	public class TextBodyProperties : IOfficeXmlSerializable
	{
		/// <summary>
		/// The insets that apply when none is given, in EMU: 0.1 inch left and right, 0.05 inch top
		/// and bottom.
		/// </summary>
		const long defaultHorizontalInset = 91440;
		const long defaultVerticalInset = 45720;

		TextAnchoringType anchor = TextAnchoringType.Top;

		public int? Rotation { get; set; }
		public bool? SpaceFirstLastParagraph { get; set; }
		public TextVertOverflowType? VerticalOverflow { get; set; }
		public string HorizontalOverflow { get; set; }
		public TextVerticalType? Vertical { get; set; }
		public TextWrappingType? Wrap { get; set; }
		public long? LeftInset { get; set; }
		public long? TopInset { get; set; }
		public long? RightInset { get; set; }
		public long? BottomInset { get; set; }
		public int? ColumnCount { get; set; }
		public int? ColumnSpacing { get; set; }
		public bool? RightToLeftColumns { get; set; }
		public bool? FromWordArt { get; set; }

		/// <summary>
		/// Top when not given, as the schema has it; Top is left out on write.
		/// </summary>
		public TextAnchoringType Anchor
		{
			get { return anchor; }
			set { anchor = value; }
		}

		public bool? AnchorCenter { get; set; }
		public bool? ForceAntiAlias { get; set; }
		public bool? Upright { get; set; }
		public bool? CompatibleLineSpacing { get; set; }
		public PresetTextShape PresetTextWarp { get; set; }
		public TextAutofit Autofit { get; set; }
		public Scene3D Scene3D { get; set; }
		public Shape3D Shape3D { get; set; }

		/// <summary>
		/// The insets become the page padding of the text's document; nothing else of the body
		/// properties maps onto it.
		/// </summary>
		internal IEnumerable<Setter> GetAllSetters()
		{
			if (LeftInset != null || TopInset != null || RightInset != null || BottomInset != null)
			{
				yield return new Setter(FlowDocument.PagePaddingProperty,
				                        new Thickness(EmuConverter.FromEmu(LeftInset ?? defaultHorizontalInset),
				                                      EmuConverter.FromEmu(TopInset ?? defaultVerticalInset),
				                                      EmuConverter.FromEmu(RightInset ?? defaultHorizontalInset),
				                                      EmuConverter.FromEmu(BottomInset ?? defaultVerticalInset)));
			}
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.ReadAndSwitch("bodyPr", DrawingConstants.DrawingNamespace, false))
			{
				Rotation = c.GetOptionalInteger("rot");
				SpaceFirstLastParagraph = c.GetOptionalBoolean("spcFirstLastPara");
				VerticalOverflow = c.GetOptionalEnum<TextVertOverflowType>("vertOverflow");
				HorizontalOverflow = c.GetOptionalString("horzOverflow");
				Vertical = c.GetOptionalEnum<TextVerticalType>("vert");
				Wrap = c.GetOptionalEnum<TextWrappingType>("wrap");
				LeftInset = c.GetOptionalInteger64("lIns");
				TopInset = c.GetOptionalInteger64("tIns");
				RightInset = c.GetOptionalInteger64("rIns");
				BottomInset = c.GetOptionalInteger64("bIns");
				ColumnCount = c.GetOptionalInteger("numCol");
				ColumnSpacing = c.GetOptionalInteger("spcCol");
				RightToLeftColumns = c.GetOptionalBoolean("rtlCol");
				FromWordArt = c.GetOptionalBoolean("fromWordArt");
				Anchor = c.GetOptionalEnum<TextAnchoringType>("anchor", TextAnchoringType.Top);
				AnchorCenter = c.GetOptionalBoolean("anchorCtr");
				ForceAntiAlias = c.GetOptionalBoolean("forceAA");
				Upright = c.GetOptionalBoolean("upright");
				CompatibleLineSpacing = c.GetOptionalBoolean("compatLnSpc");
				PresetTextWarp = c.ReadOptionalElement<PresetTextShape>("prstTxWarp");
				Autofit = TextAutofit.ReadTextAutofit(c);
				Scene3D = c.ReadOptionalElement<Scene3D>("scene3d");
				Shape3D = c.ReadOptionalElement<Shape3D>("sp3d");
				// Flat text and extensions are not kept.
				c.WarnIf("flatTx", "extLst");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.WriteAndSwitch("bodyPr", DrawingConstants.DrawingNamespace))
			{
				c.SetOptionalInteger("rot", Rotation);
				c.SetOptionalBoolean("spcFirstLastPara", SpaceFirstLastParagraph);
				c.SetOptionalEnum("vertOverflow", VerticalOverflow);
				c.SetOptionalString("horzOverflow", HorizontalOverflow);
				c.SetOptionalEnum("vert", Vertical);
				c.SetOptionalEnum("wrap", Wrap);
				c.SetOptionalInteger64("lIns", LeftInset);
				c.SetOptionalInteger64("tIns", TopInset);
				c.SetOptionalInteger64("rIns", RightInset);
				c.SetOptionalInteger64("bIns", BottomInset);
				c.SetOptionalInteger("numCol", ColumnCount);
				c.SetOptionalInteger("spcCol", ColumnSpacing);
				c.SetOptionalBoolean("rtlCol", RightToLeftColumns);
				c.SetOptionalBoolean("fromWordArt", FromWordArt);
				c.SetOptionalEnum("anchor", Anchor, TextAnchoringType.Top);
				c.SetOptionalBoolean("anchorCtr", AnchorCenter);
				c.SetOptionalBoolean("forceAA", ForceAntiAlias);
				c.SetOptionalBoolean("upright", Upright);
				c.SetOptionalBoolean("compatLnSpc", CompatibleLineSpacing);
				c.WriteOptionalElement(PresetTextWarp);
				c.WriteOptionalElement(Autofit);
				c.WriteOptionalElement(Scene3D);
				c.WriteOptionalElement(Shape3D);
			}
		}
	}
}
