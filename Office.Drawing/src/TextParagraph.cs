using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using Office.Core.Serialization;

namespace Office.Drawing
{
	/// <summary>
	/// A paragraph of text (p): its properties, its runs, line breaks and fields, and the
	/// properties of the paragraph mark.
	/// </summary>
	/// <para>ECMA-376 Part 1:21.1.2.2.6</para>
	public class TextParagraph : IOfficeXmlSerializable
	{
		readonly List<RunBase> runs = new List<RunBase>();

		public TextParagraph()
		{
		}

		public TextParagraph(string text)
		{
			runs.Add(new RegularTextRun(text));
		}

		public TextParagraphProperties TextParagraphProperties { get; set; }

		public List<RunBase> Runs
		{
			get { return runs; }
		}

		public TextCharacterProperties EndParagraphProperties { get; set; }

		/// <summary>
		/// A new WPF paragraph on every get, with the paragraph's alignment and one inline for
		/// each run.
		/// </summary>
		public Paragraph Paragraph
		{
			get
			{
				var paragraph = new Paragraph();
				if (TextParagraphProperties != null)
				{
					foreach (Setter setter in TextParagraphProperties.GetAllSetters())
						paragraph.SetValue(setter.Property, setter.Value);
				}
				foreach (RunBase run in runs)
					paragraph.Inlines.Add(run.Inline);
				return paragraph;
			}
		}

		/// <summary>
		/// Converts a WPF paragraph back: runs and line breaks become runs, other inlines are
		/// dropped, and an alignment set on the paragraph becomes its alignment.
		/// </summary>
		internal static TextParagraph FromParagraph(Paragraph paragraph)
		{
			var result = new TextParagraph();
			if (paragraph.ReadLocalValue(Block.TextAlignmentProperty) != DependencyProperty.UnsetValue)
			{
				result.TextParagraphProperties = new TextParagraphProperties { Alignment = ToAlignType(paragraph.TextAlignment) };
			}
			foreach (Inline inline in paragraph.Inlines)
			{
				RunBase run = RunBase.FromInline(inline);
				if (run != null)
					result.runs.Add(run);
			}
			return result;
		}

		static TextAlignType ToAlignType(TextAlignment alignment)
		{
			switch (alignment)
			{
				case TextAlignment.Right:
					return TextAlignType.Right;
				case TextAlignment.Center:
					return TextAlignType.Center;
				case TextAlignment.Justify:
					return TextAlignType.Justified;
				default:
					return TextAlignType.Left;
			}
		}

		void IOfficeXmlSerializable.ReadXml(ReadContext context)
		{
			using (ReadContext c = context.Read("p"))
			{
				TextParagraphProperties = TextParagraphProperties.ReadTextParagraphProperties("pPr", c);
				runs.Clear();
				while (true)
				{
					RunBase run;
					switch (c.ReaderLocalName)
					{
						case "r":
							run = new RegularTextRun();
							break;
						case "br":
							run = new TextLineBreak();
							break;
						case "fld":
							run = new TextField();
							break;
						default:
							run = null;
							break;
					}
					if (run == null)
						break;
					run.ReadXmlCore(c);
					runs.Add(run);
				}
				EndParagraphProperties = c.ReadOptionalElementAs<TextCharacterProperties>("endParaRPr");
			}
		}

		void IOfficeXmlSerializable.WriteXml(WriteContext context)
		{
			using (WriteContext c = context.Write("p"))
			{
				c.WriteOptionalElementAs(TextParagraphProperties, "pPr");
				foreach (RunBase run in runs)
					c.WriteElement(run);
				c.WriteOptionalElementAs(EndParagraphProperties, "endParaRPr");
			}
		}
	}
}
