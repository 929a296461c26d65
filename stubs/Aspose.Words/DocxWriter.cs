// Stand-in helper, written for this project: hands a Document on to DocumentFormat.OpenXml and writes it
// as a .docx package.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    internal class DocxWriter
    {
        private const long EmusPerPoint = 12700;
        private readonly Dictionary<string, int> _bookmarkIds = new Dictionary<string, int>();
        private readonly Dictionary<string, int> _skippedBookmarkEnds = new Dictionary<string, int>();
        private uint _drawingId;
        private int _chunkId;
        /// <summary>The part being written, which holds the relationships of its links and pictures.</summary>
        private OpenXmlPart _part;

        public static void Write(Document document, Stream stream)
        {
            using (var package = WordprocessingDocument.Create(stream, WordprocessingDocumentType.Document))
            {
                var main = package.AddMainDocumentPart();
                var writer = new DocxWriter();
                WriteStyles(main);
                var body = new W.Body();
                var sections = document.Sections.ToList();
                for (var i = 0; i < sections.Count; i++)
                {
                    var sectionProperties = writer.SectionProperties(sections[i], main);
                    writer._part = main;
                    body.Append(writer.Blocks(sections[i].Body, false));
                    // Every section but the last ends with a paragraph that carries its properties.
                    if (i < sections.Count - 1)
                    {
                        body.Append(new W.Paragraph(new W.ParagraphProperties(sectionProperties)));
                    }
                    else
                    {
                        body.Append(sectionProperties);
                    }
                }
                main.Document = new W.Document(body);
            }
        }

        /// <summary>The document's default font (FontSettings.DefaultFontName) at 10 points, no paragraph spacing.</summary>
        private static void WriteStyles(MainDocumentPart main)
        {
            var font = Fonts.FontSettings.DefaultFontName;
            var styles = main.AddNewPart<StyleDefinitionsPart>();
            styles.Styles = new W.Styles(new W.DocDefaults(
                new W.RunPropertiesDefault(new W.RunPropertiesBaseStyle(
                    new W.RunFonts { Ascii = font, HighAnsi = font, ComplexScript = font, EastAsia = font },
                    new W.FontSize { Val = "20" },
                    new W.FontSizeComplexScript { Val = "20" })),
                new W.ParagraphPropertiesDefault(new W.ParagraphPropertiesBaseStyle(
                    new W.SpacingBetweenLines { Before = "0", After = "0" }))));
        }

        private W.SectionProperties SectionProperties(Section section, MainDocumentPart main)
        {
            var properties = new W.SectionProperties();
            if (!section.HeadersFooters.IsLinkedToPrevious)
            {
                foreach (var footer in section.HeadersFooters.All)
                {
                    var part = main.AddNewPart<FooterPart>();
                    _part = part;
                    part.Footer = new W.Footer(Blocks(footer, true));
                    properties.Append(new W.FooterReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(part) });
                }
            }
            var page = section.PageSetup;
            properties.Append(new W.PageSize { Width = (uint)Twips(page.PageWidth), Height = (uint)Twips(page.PageHeight), Orient = W.PageOrientationValues.Portrait });
            properties.Append(new W.PageMargin
            {
                Top = Twips(page.TopMargin),
                Bottom = Twips(page.BottomMargin),
                Left = (uint)Twips(page.LeftMargin),
                Right = (uint)Twips(page.RightMargin),
                Header = (uint)Twips(page.HeaderDistance),
                Footer = 720,
                Gutter = 0
            });
            if (page.DifferentFirstPageHeaderFooter)
            {
                properties.Append(new W.TitlePage());
            }
            return properties;
        }

        /// <summary>
        /// The block content of a body, footer or cell. Sections and bodies placed inside it give their
        /// own blocks; inline nodes placed straight in it get a paragraph each. A cell or footer must end
        /// with a paragraph, so one is added where it does not.
        /// </summary>
        private List<OpenXmlElement> Blocks(CompositeNode container, bool endWithParagraph)
        {
            var blocks = new List<OpenXmlElement>();
            foreach (var node in container.Children)
            {
                if (node is Paragraph)
                {
                    blocks.Add(Paragraph((Paragraph)node));
                }
                else if (node is Table)
                {
                    var table = Table((Table)node);
                    if (table != null)
                    {
                        blocks.Add(table);
                    }
                }
                else if (node is HtmlChunk)
                {
                    blocks.Add(AltChunk((HtmlChunk)node));
                }
                else if (node is Section)
                {
                    blocks.AddRange(Blocks(((Section)node).Body, false));
                }
                else if (node is Body)
                {
                    blocks.AddRange(Blocks((Body)node, false));
                }
                else if (!(node is HeaderFooter))
                {
                    var paragraph = new W.Paragraph();
                    paragraph.Append(Inline(node));
                    blocks.Add(paragraph);
                }
            }
            if (endWithParagraph && !(blocks.LastOrDefault() is W.Paragraph))
            {
                blocks.Add(new W.Paragraph());
            }
            return blocks;
        }

        private W.Paragraph Paragraph(Paragraph paragraph)
        {
            var format = paragraph.ParagraphFormat;
            var properties = new W.ParagraphProperties();
            var fill = Hex(format.Shading.BackgroundPatternColor);
            if (fill != null)
            {
                properties.Shading = Shading(fill);
            }
            if (format.SpaceBefore > 0 || format.SpaceAfter > 0)
            {
                properties.SpacingBetweenLines = new W.SpacingBetweenLines { Before = Twips(format.SpaceBefore).ToString(), After = Twips(format.SpaceAfter).ToString() };
            }
            properties.Justification = new W.Justification
            {
                Val = format.Alignment == ParagraphAlignment.Center ? W.JustificationValues.Center
                    : format.Alignment == ParagraphAlignment.Right ? W.JustificationValues.Right
                    : W.JustificationValues.Left
            };
            if (paragraph.ParagraphBreakFont.Size != 10)
            {
                var size = HalfPoints(paragraph.ParagraphBreakFont.Size);
                properties.ParagraphMarkRunProperties = new W.ParagraphMarkRunProperties(new W.FontSize { Val = size }, new W.FontSizeComplexScript { Val = size });
            }
            var result = new W.Paragraph(properties);
            foreach (var node in paragraph.Children)
            {
                result.Append(Inline(node));
            }
            return result;
        }

        private IEnumerable<OpenXmlElement> Inline(Node node)
        {
            var run = node as Run;
            if (run != null)
            {
                return new[] { Run(run.Text, run.Font) };
            }
            var link = node as HyperlinkNode;
            if (link != null)
            {
                return Hyperlink(link.IsBookmark ? "#" + link.Target : link.Target, link.Children.SelectMany(Inline).ToList());
            }
            var field = node as FieldNode;
            if (field != null)
            {
                return new[] { new W.SimpleField(Run(string.IsNullOrEmpty(field.Result) ? "1" : field.Result, field.Font)) { Instruction = " " + field.Code + " " } };
            }
            var start = node as BookmarkStart;
            if (start != null)
            {
                // A name used before gets no second bookmark; its end is skipped too.
                if (_bookmarkIds.ContainsKey(start.Name))
                {
                    int skipped;
                    _skippedBookmarkEnds.TryGetValue(start.Name, out skipped);
                    _skippedBookmarkEnds[start.Name] = skipped + 1;
                    return new OpenXmlElement[0];
                }
                _bookmarkIds.Add(start.Name, _bookmarkIds.Count);
                return new[] { new W.BookmarkStart { Name = start.Name, Id = _bookmarkIds[start.Name].ToString() } };
            }
            var end = node as BookmarkEnd;
            if (end != null)
            {
                int skipped;
                if (_skippedBookmarkEnds.TryGetValue(end.Name, out skipped) && skipped > 0)
                {
                    _skippedBookmarkEnds[end.Name] = skipped - 1;
                    return new OpenXmlElement[0];
                }
                int id;
                return _bookmarkIds.TryGetValue(end.Name, out id) ? new[] { new W.BookmarkEnd { Id = id.ToString() } } : new OpenXmlElement[0];
            }
            var shape = node as Shape;
            if (shape != null)
            {
                var picture = Picture(shape);
                return string.IsNullOrEmpty(shape.HRef) ? new[] { picture } : Hyperlink(shape.HRef, new[] { picture });
            }
            return new OpenXmlElement[0];
        }

        /// <summary>A link to "#bookmark" or to a URL; an address that is no URI leaves the content unlinked.</summary>
        private IEnumerable<OpenXmlElement> Hyperlink(string target, IList<OpenXmlElement> content)
        {
            if (target.StartsWith("#"))
            {
                return new[] { new W.Hyperlink(content) { Anchor = target.Substring(1) } };
            }
            Uri uri;
            if (!Uri.TryCreate(target, UriKind.RelativeOrAbsolute, out uri))
            {
                return content;
            }
            var relationship = _part.AddHyperlinkRelationship(uri, true);
            return new[] { new W.Hyperlink(content) { Id = relationship.Id } };
        }

        private static W.Run Run(string text, Font font)
        {
            var properties = new W.RunProperties();
            if (!string.IsNullOrEmpty(font.Name))
            {
                properties.RunFonts = new W.RunFonts { Ascii = font.Name, HighAnsi = font.Name, ComplexScript = font.Name, EastAsia = font.Name };
            }
            if (font.Bold)
            {
                properties.Bold = new W.Bold();
                properties.BoldComplexScript = new W.BoldComplexScript();
            }
            if (font.Italic)
            {
                properties.Italic = new W.Italic();
                properties.ItalicComplexScript = new W.ItalicComplexScript();
            }
            var color = Hex(font.Color);
            if (color != null)
            {
                properties.Color = new W.Color { Val = color };
            }
            properties.FontSize = new W.FontSize { Val = HalfPoints(font.Size) };
            properties.FontSizeComplexScript = new W.FontSizeComplexScript { Val = HalfPoints(font.SizeBi) };
            if (font.Underline == Underline.Single)
            {
                properties.Underline = new W.Underline { Val = W.UnderlineValues.Single };
            }
            var fill = Hex(font.HighlightColor) ?? Hex(font.Shading.BackgroundPatternColor);
            if (fill != null)
            {
                properties.Shading = Shading(fill);
            }
            if (font.Bidi)
            {
                properties.RightToLeftText = new W.RightToLeftText();
            }
            var run = new W.Run(properties);
            // Tabs and line breaks in the text become the format's own tab and break marks.
            var part = new StringBuilder();
            var clean = CleanXml(text ?? "").Replace("\r\n", "\n").Replace('\r', '\n');
            foreach (var c in clean)
            {
                if (c == '\t' || c == '\n')
                {
                    AppendText(run, part);
                    run.Append(c == '\t' ? (OpenXmlElement)new W.TabChar() : new W.Break());
                }
                else
                {
                    part.Append(c);
                }
            }
            AppendText(run, part);
            return run;
        }

        private static void AppendText(W.Run run, StringBuilder text)
        {
            if (text.Length > 0)
            {
                run.Append(new W.Text(text.ToString()) { Space = SpaceProcessingModeValues.Preserve });
                text.Clear();
            }
        }

        /// <summary>Drops the characters that XML cannot hold (control characters, lone surrogates).</summary>
        private static string CleanXml(string text)
        {
            var result = new StringBuilder(text.Length);
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (char.IsHighSurrogate(c) && i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]))
                {
                    result.Append(c).Append(text[++i]);
                }
                else if (c == '\t' || c == '\n' || c == '\r' || (c >= 0x20 && c <= 0xD7FF) || (c >= 0xE000 && c <= 0xFFFD))
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        /// <summary>Tables without cells are left out: the format has no empty tables.</summary>
        private W.Table Table(Table table)
        {
            var rows = table.Rows.Where(r => r.Cells.Count > 0).ToList();
            if (rows.Count == 0)
            {
                return null;
            }
            var properties = new W.TableProperties
            {
                TableWidth = new W.TableWidth { Type = WidthType(table.PreferredWidth), Width = WidthValue(table.PreferredWidth) },
                TableJustification = new W.TableJustification { Val = W.TableRowAlignmentValues.Left },
                TableLayout = new W.TableLayout { Type = table.AllowAutoFit ? W.TableLayoutValues.Autofit : W.TableLayoutValues.Fixed },
                TableCellMarginDefault = new W.TableCellMarginDefault(
                    new W.TopMargin { Width = Twips(Math.Max(0, table.TopPadding)).ToString(), Type = W.TableWidthUnitValues.Dxa },
                    new W.TableCellLeftMargin { Width = (short)Twips(Math.Max(0, table.LeftPadding)), Type = W.TableWidthValues.Dxa },
                    new W.BottomMargin { Width = Twips(Math.Max(0, table.BottomPadding)).ToString(), Type = W.TableWidthUnitValues.Dxa },
                    new W.TableCellRightMargin { Width = (short)Twips(Math.Max(0, table.RightPadding)), Type = W.TableWidthValues.Dxa })
            };
            var result = new W.Table(properties);
            // The grid takes each column's width from the first row that has a width for it.
            var columns = rows.Max(r => r.Cells.Count);
            var room = Tables.Table.AvailableWidth(table.ParentNode);
            var grid = new W.TableGrid();
            for (var i = 0; i < columns; i++)
            {
                var width = rows.Where(r => r.Cells.Count > i).Select(r => r.Cells[i].CellFormat.Width).FirstOrDefault(w => w > 0);
                grid.Append(new W.GridColumn { Width = Twips(width > 0 ? width : room / columns).ToString() });
            }
            result.Append(grid);
            // Row heights are left to the content: Auto is the only height rule there is here.
            foreach (var row in rows)
            {
                var tableRow = new W.TableRow();
                foreach (var cell in row.Cells)
                {
                    tableRow.Append(Cell(cell));
                }
                result.Append(tableRow);
            }
            return result;
        }

        private W.TableCell Cell(Cell cell)
        {
            var format = cell.CellFormat;
            var preferred = format.PreferredWidth.Type == PreferredWidth.Kind.Auto && format.Width > 0
                ? PreferredWidth.FromPoints(format.Width)
                : format.PreferredWidth;
            var properties = new W.TableCellProperties
            {
                TableCellWidth = new W.TableCellWidth { Type = WidthType(preferred), Width = WidthValue(preferred) },
                TableCellBorders = new W.TableCellBorders(
                    Border(new W.TopBorder(), format.Borders.Top),
                    Border(new W.LeftBorder(), format.Borders.Left),
                    Border(new W.BottomBorder(), format.Borders.Bottom),
                    Border(new W.RightBorder(), format.Borders.Right))
            };
            if (format.HorizontalMerge != CellMerge.None)
            {
                properties.HorizontalMerge = new W.HorizontalMerge { Val = format.HorizontalMerge == CellMerge.First ? W.MergedCellValues.Restart : W.MergedCellValues.Continue };
            }
            if (format.VerticalMerge != CellMerge.None)
            {
                properties.VerticalMerge = new W.VerticalMerge { Val = format.VerticalMerge == CellMerge.First ? W.MergedCellValues.Restart : W.MergedCellValues.Continue };
            }
            var fill = Hex(format.Shading.BackgroundPatternColor);
            if (fill != null)
            {
                properties.Shading = Shading(fill);
            }
            if (!format.WrapText)
            {
                properties.NoWrap = new W.NoWrap();
            }
            var margins = new W.TableCellMargin();
            if (format.TopPadding >= 0)
            {
                margins.TopMargin = new W.TopMargin { Width = Twips(format.TopPadding).ToString(), Type = W.TableWidthUnitValues.Dxa };
            }
            if (format.LeftPadding >= 0)
            {
                margins.LeftMargin = new W.LeftMargin { Width = Twips(format.LeftPadding).ToString(), Type = W.TableWidthUnitValues.Dxa };
            }
            if (format.BottomPadding >= 0)
            {
                margins.BottomMargin = new W.BottomMargin { Width = Twips(format.BottomPadding).ToString(), Type = W.TableWidthUnitValues.Dxa };
            }
            if (format.RightPadding >= 0)
            {
                margins.RightMargin = new W.RightMargin { Width = Twips(format.RightPadding).ToString(), Type = W.TableWidthUnitValues.Dxa };
            }
            if (margins.HasChildren)
            {
                properties.TableCellMargin = margins;
            }
            if (format.VerticalAlignment == CellVerticalAlignment.Center)
            {
                properties.TableCellVerticalAlignment = new W.TableCellVerticalAlignment { Val = W.TableVerticalAlignmentValues.Center };
            }
            var result = new W.TableCell(properties);
            result.Append(Blocks(cell, true));
            return result;
        }

        private static T Border<T>(T border, BorderLine line) where T : W.BorderType
        {
            if (line.LineStyle == LineStyle.None)
            {
                border.Val = W.BorderValues.Nil;
                return border;
            }
            border.Val = W.BorderValues.Single;
            // Eighths of a point, between the format's limits of 2 and 96.
            border.Size = (uint)Math.Max(2, Math.Min(96, Math.Round(line.LineWidth * 8)));
            border.Color = Hex(line.Color) ?? "auto";
            border.Space = 0;
            return border;
        }

        private static W.TableWidthUnitValues WidthType(PreferredWidth width)
        {
            return width.Type == PreferredWidth.Kind.Percent ? W.TableWidthUnitValues.Pct
                : width.Type == PreferredWidth.Kind.Points ? W.TableWidthUnitValues.Dxa
                : W.TableWidthUnitValues.Auto;
        }

        /// <summary>Percents count in fiftieths, points in twentieths.</summary>
        private static string WidthValue(PreferredWidth width)
        {
            return width.Type == PreferredWidth.Kind.Percent ? ((int)Math.Round(width.Value * 50)).ToString()
                : width.Type == PreferredWidth.Kind.Points ? Twips(width.Value).ToString()
                : "0";
        }

        /// <summary>
        /// HTML is written as an HTML part of the package with a reference to it where it stands; the
        /// word processor turns it into its own content when it opens the file, with all its formatting.
        /// </summary>
        private W.AltChunk AltChunk(HtmlChunk chunk)
        {
            var id = "htmlChunk" + (++_chunkId);
            var part = _part.AddNewPart<AlternativeFormatImportPart>("text/html", id);
            var html = chunk.Html ?? "";
            if (html.IndexOf("<html", StringComparison.OrdinalIgnoreCase) < 0)
            {
                html = "<html><head><meta charset=\"utf-8\"></head><body>" + html + "</body></html>";
            }
            using (var stream = part.GetStream(FileMode.Create))
            {
                var bytes = new UTF8Encoding(true).GetPreamble().Concat(Encoding.UTF8.GetBytes(html)).ToArray();
                stream.Write(bytes, 0, bytes.Length);
            }
            return new W.AltChunk { Id = id };
        }

        private OpenXmlElement Picture(Shape shape)
        {
            var imagePart = _part.AddNewPart<ImagePart>(shape.ImageData.ContentType, null);
            using (var stream = imagePart.GetStream(FileMode.Create))
            {
                stream.Write(shape.ImageData.Bytes, 0, shape.ImageData.Bytes.Length);
            }
            var relationshipId = _part.GetIdOfPart(imagePart);
            var cx = (long)Math.Round(shape.Width * EmusPerPoint);
            var cy = (long)Math.Round(shape.Height * EmusPerPoint);
            var id = ++_drawingId;
            var shapeProperties = new PIC.ShapeProperties(
                new A.Transform2D(new A.Offset { X = 0L, Y = 0L }, new A.Extents { Cx = cx, Cy = cy }),
                new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle });
            var outline = shape.ImageData.Borders;
            if (outline.LineWidth > 0)
            {
                shapeProperties.Append(new A.Outline(new A.SolidFill(new A.RgbColorModelHex { Val = Hex(outline.Color) ?? "000000" }))
                {
                    Width = (int)Math.Round(outline.LineWidth * EmusPerPoint)
                });
            }
            var inline = new DW.Inline(
                new DW.Extent { Cx = cx, Cy = cy },
                new DW.EffectExtent { LeftEdge = 0L, TopEdge = 0L, RightEdge = 0L, BottomEdge = 0L },
                new DW.DocProperties { Id = id, Name = "Picture " + id },
                new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks { NoChangeAspect = true }),
                new A.Graphic(new A.GraphicData(
                    new PIC.Picture(
                        new PIC.NonVisualPictureProperties(
                            new PIC.NonVisualDrawingProperties { Id = 0U, Name = "Picture " + id },
                            new PIC.NonVisualPictureDrawingProperties()),
                        new PIC.BlipFill(new A.Blip { Embed = relationshipId }, new A.Stretch(new A.FillRectangle())),
                        shapeProperties))
                { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
            {
                DistanceFromTop = 0U,
                DistanceFromBottom = 0U,
                DistanceFromLeft = 0U,
                DistanceFromRight = 0U
            };
            return new W.Run(new W.Drawing(inline));
        }

        private static W.Shading Shading(string fill)
        {
            return new W.Shading { Val = W.ShadingPatternValues.Clear, Color = "auto", Fill = fill };
        }

        /// <summary>RRGGBB, or null for no color (Empty or fully transparent).</summary>
        private static string Hex(System.Drawing.Color color)
        {
            return color.IsEmpty || color.A == 0 ? null : string.Format("{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }

        private static int Twips(double points)
        {
            return (int)Math.Round(points * 20);
        }

        private static string HalfPoints(double points)
        {
            return Math.Max(1, (int)Math.Round(points * 2)).ToString();
        }
    }
}
