/*
 * Renders an HTML element as a one-column PDF table whose rows are, in order, the body HTML, an
 * optional centered image scaled to the page width, and the footer HTML. The helper parses the
 * HTML twice. The iTextSharp HTML worker yields the renderable elements, and an XML parse collects
 * one alignment per P tag. The two lists are matched by position. Each parsed element is rebuilt
 * with the repository font and RTL handling, then wrapped in its own cell of a nested table. Any
 * exception is logged and the writer returns null instead of a partial table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using HTMLWorker = iTextSharp.text.html.simpleparser.HtmlWorker;
using Image = iTextSharp.text.Image;
using iTextSharp.text.pdf;
using Reports.NewDocumentReport.Elements.Specialized;

namespace Reports.NewDocumentReport.Writers.PDF
{
	/// <summary>
	/// Write html in pdf
	/// </summary>
    public class HtmlElementWriter : ElementWriter<HtmlElement>
    {
        #region implementations

        /// <summary>
        /// Creates the element
        /// </summary>
        /// <param name="element"></param>
        /// <param name="repo"></param>
        /// <param name="parentWidth"></param>
        /// <returns></returns>
        public override ReportPdfElement Get(HtmlElement element, Repo repo, float parentWidth)
        {
            try
            {
                // With a single column, each AddCell call becomes its own row, so the body, image
                // and footer stack vertically in the order they are added.
                PdfPTable table = repo.CreatePdfTable(1);

                if (element.Body != null)
                {
                    // The converted body is itself a table, so it is nested inside one cell of the
                    // outer table.
                    table.AddCell(ConvertHtmlTextToPdfCell(element.Body.Html, repo));
                }

                if (!(String.IsNullOrEmpty(element.LogoPath)))
                {
                    // The stream is disposed once the image instance has been read from it. A
                    // missing file throws here and ends in the catch below.
                    using (var fs = new FileStream(element.ResourcePath, FileMode.Open, FileAccess.Read))
                    {
                        Image img = Image.GetInstance(fs);

                        if (img != null)
                        {
                            // To scale the image to fit the page size
                            float fDiff = repo.PixelsToPoints(repo.PdfPageWidth);

                            // The image shrinks only when it is wider than the page width in
                            // points and is never enlarged. For example, with a scaled width of
                            // 800 and a limit of 600, ScalePercent receives 75.
                            if (img.ScaledWidth > fDiff)
                            {
                                img.ScalePercent((fDiff * 100f) / img.ScaledWidth);
                            }

                            // Zero offsets keep the image on the text baseline inside the
                            // paragraph, so the paragraph's centering applies to it.
                            Paragraph myParagraph = new Paragraph(new Chunk(img, 0, 0)) { Alignment = Element.ALIGN_CENTER};

                            PdfPCell theCell = repo.CreateAbstractCell();

                            theCell.HorizontalAlignment = Element.ALIGN_CENTER;

                            theCell.AddElement(myParagraph);

                            table.AddCell(theCell);
                        }
                    }
                }

                if (element.Footer != null)
                {
                    table.AddCell(ConvertHtmlTextToPdfCell(element.Footer.Html, repo));
                }

                // The same parent width is passed for both width arguments of the result.
                return new ReportPdfElement(table, "", parentWidth, parentWidth);
            }
            catch (Exception ex)
            {
                // A null element also lands here, after the NullReferenceException from reading
                // its members, so the type name is logged only when there is an element.
                if (element != null)
                {
                    global::Services.Logger.ServiceLog.Error("Pdf report: parsing element {0} failed", element.GetType().Name);
                }
                global::Services.Logger.ServiceLog.Error(ex);    
            }
            // This line is reached only after an exception, so callers must handle a null result.
            return null;
        }

        #endregion
        #region helpers

        /// <summary>
        /// Convert html format text to Pdf Cell
        /// </summary>
        /// <param name="html"></param>
        /// <param name="repo"></param>
        /// <returns></returns>
        private static PdfPTable ConvertHtmlTextToPdfCell(string html, Repo repo)
        {
            // This table is returned to Get, which adds it as a single cell. Each parsed HTML
            // element below adds one row to it.
            PdfPTable table = repo.CreatePdfTable(1);
            StyleSheet styles = new StyleSheet();
            // Identity-H is the PDF Unicode encoding for embedded fonts, which lets non-Latin text
            // in the body render.
            styles.LoadTagStyle("body", "encoding", "Identity-H");

            // One entry is added per P element in document order. Entry p is applied to parsed
            // element p, which lines up only when the parsed elements follow the P tags one for
            // one.
            List<int> paragraphAlignments = new List<int>();

            // Read the xhtml content from the string
            using (StreamReader sr = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(html)), Encoding.UTF8))
            {
                // Parse the HTML
                List<IElement> paragraphs = HTMLWorker.ParseToList(sr, styles);

                // Get paragraph style
                XElement doc = XElement.Parse(html);
                // XElement lookups are case-sensitive, so only uppercase P tags with an uppercase
                // STYLE attribute are found. With lowercase tags the list stays empty, and every
                // Count guard below leaves the default alignment. HTML that is not well-formed XML
                // makes XElement.Parse throw, and Get catches that exception.
                foreach (XElement el in doc.Descendants("P"))
                {
                    XAttribute attr = el.Attributes("STYLE").FirstOrDefault();
                    if (attr != null)
                    {
                        string value = attr.Value;
                        if (value.IndexOf("text-align") > -1)
                        {
                            // Worked trace: "text-align: center;" becomes "text-align:center;",
                            // then "text-align:center", then "center". Only a style holding
                            // text-align alone reduces to a bare keyword.
                            value = value.Replace(" ", "").Replace(";", "").Replace("text-align:", "").ToLower();
                            switch (value)
                            {
                                case "center":
                                    paragraphAlignments.Add(Element.ALIGN_CENTER);
                                    break;
                                case "right":
                                    paragraphAlignments.Add(Element.ALIGN_RIGHT);
                                    break;
                                // Any other keyword, including left and justify, maps to left
                                // alignment.
                                default:
                                    paragraphAlignments.Add(Element.ALIGN_LEFT);
                                    break;
                            }
                        }
                        else
                        {
                            // Paragraphs without text-align still add an entry, so the indexes of
                            // later paragraphs stay in step.
                            paragraphAlignments.Add(Element.ALIGN_LEFT);
                        }
                    }
                    else
                    {
                        paragraphAlignments.Add(Element.ALIGN_LEFT);
                    }
                }

                //Get Chunks for rtl support
                for (int p = 0; p < paragraphs.Count; p++)
                {
                    var paragraph = paragraphs[p];
                    var chunks = new List<Chunk>();
                    // Each non-empty chunk is re-fonted with the repository font, keeping its
                    // size, style and colour.
                    foreach (var chunk in paragraph.Chunks)
                    {
                        if (!string.IsNullOrEmpty(chunk.Content))
                        {
                            var font = new Font(repo.PdfFont, chunk.Font.Size, chunk.Font.Style, chunk.Font.Color);
                            // The original chunk is changed as well as copied. The table branch
                            // and the last branch below add the original element, and they pick up
                            // the repository font only through this assignment.
                            chunk.Font = font;
                            string content = repo.SupportRtl(chunk.Content);

                            // Copying the attributes keeps chunk-level settings, such as anchors
                            // and backgrounds, on the RTL-processed copy.
                            chunks.Add(new Chunk(content, font) { Attributes = chunk.Attributes });
                        }
                        else
                        {
                            // Chunks with empty content are kept unchanged so that their position
                            // and attributes survive.
                            chunks.Add(chunk);
                        }
                    }

                    if (paragraph.Type == Element.PTABLE)
                    {// for exemple if html contains BR tag
                        var innerCell = repo.CreateAbstractCell();
                        var phrase = new Phrase();
                        //Add new row to the text's paragraph to avoid close the table with text If BR tag presence 
                        var innerparagraph = new Paragraph();
                        // The parsed element is a PdfPTable here, so the paragraph alignment is
                        // applied as the nested table's horizontal alignment.
                        var innerTable = (PdfPTable)paragraph;
                        if (paragraphAlignments.Count > p)
                        {
                            innerTable.HorizontalAlignment = paragraphAlignments[p];
                        }

                        phrase.Add(innerTable);

                        innerparagraph.Add(new Chunk("\n"));
                        innerparagraph.Add(new Paragraph(phrase));
                        innerparagraph.Add(new Chunk("\n"));

                        innerCell.AddElement(innerparagraph);
                        table.AddCell(innerCell);
                        table.CompleteRow();
                    }
                    else if (paragraph.Type == Element.LIST)
                    {//for list content we just need to wrap into paragrapgh with alignment
                        // If the cast fails, nothing is added for this element and no row appears.
                        var innerList = paragraph as iTextSharp.text.List;
                        if (innerList != null)
                        {
                            var innerCell = repo.CreateAbstractCell();
                            int index = 0;
                            // Items take alignments from the start of the alignment list by their
                            // own item index, not by the element position p.
                            foreach (ListItem item in innerList.Items)
                            {
                                if (paragraphAlignments.Count > index)
                                {
                                    item.Alignment = paragraphAlignments[index];
                                }

                                index++;
                            }
                            // The bullet indent equals the font size of the list's first chunk;
                            // for example, 12-point text gives an indent of 12. A list without
                            // chunks throws here, and Get catches the exception.
                            var font = new Font(paragraph.Chunks[0].Font);
                            innerList.SymbolIndent = font.Size;
                            innerCell.AddElement(paragraph as iTextSharp.text.List);
                            table.AddCell(innerCell);
                            table.CompleteRow();
                        }
                    }
                    else if (paragraph.Type == Element.PARAGRAPH)
                    {
                        // Plain paragraphs are rebuilt from the converted chunks, so the
                        // repository font and RTL text are used instead of the parsed originals.
                        var innerCell = repo.CreateAbstractCell();
                        var innerParagraph = new Paragraph();
                        if (paragraphAlignments.Count > p)
                        {
                            innerParagraph.Alignment = paragraphAlignments[p];
                        }
                        foreach (var chunk in chunks)
                        {
                            innerParagraph.Add(chunk);
                        }
                        innerCell.AddElement(innerParagraph);
                        table.AddCell(innerCell);
                        table.CompleteRow();
                    }
                    else
                    {
                        // Other element types are added as parsed, wrapped in a phrase. They rely
                        // on the font change made to their chunks above.
                        var innerCell = repo.CreateAbstractCell();
                        var phrase = new Phrase();

                        //Add new row to the text's paragraph to avoid close the table with text If BR tag presence 
                        var paragraphForTable = new Paragraph();
                        if (paragraphAlignments.Count > p)
                        {
                            paragraphForTable.Alignment = paragraphAlignments[p];
                        }

                        phrase.Add(paragraph);
                        paragraphForTable.Alignment = innerCell.HorizontalAlignment;
                        paragraphForTable.Add(new Chunk("\n"));
                        paragraphForTable.Add(new Paragraph(phrase));
                        paragraphForTable.Add(new Chunk("\n"));
                        innerCell.AddElement(paragraphForTable);
                        table.AddCell(innerCell);
                        table.CompleteRow();
                    }
                }
            }
            // The table holds one row per parsed element that produced a cell. For example, a list
            // that failed the cast adds none.
            return table;
        }

        #endregion
    }
}
