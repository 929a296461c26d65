/*
 * Turns a report caption into a two-column PDF table and ties the caption's link target to the
 * content it heads. The left cell holds an anchor named after the caption Id, in white text sized
 * from the caption size. The right cell holds the caption content, rendered through the repo, with
 * a light-steel-blue bottom border. SetGotoDestination then puts that same Id as the local
 * destination on the first chunk it finds in the rendered content. Any failure is logged, and the
 * writer returns an empty table instead of throwing.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using Reports.NewDocumentReport.Elements.Specialized;
using System.Drawing;
using System.Linq;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class CaptionWriter : ElementWriter<Caption>
    {
        public override ReportPdfElement Get(Caption element, Repo repo, float parentWidth)
        {
            var destination = "";

            try
            {
                // A destination name is drawn from the repo for every caption and returned as the
                // result's LocalDestination.
                destination = repo.GetNextDestinationName;

                var table = repo.CreatePdfTable(2);

                var titleCell = repo.CreateAbstractCell();

                // The caption size enum is cast to an int pixel count and converted to points for
                // the font. A null Id becomes an empty string, both for the text and for the
                // anchor name.
                var phrase = new Anchor(element.Id ?? "", repo.GetRegularFont(repo.PixelsToPoints((int)element.Size), BaseColor.White))
                {
                    Leading = 3f,
                    Name = element.Id ?? "" // Using the Id as a key for later referencing in local destinations
                };
                var ph = new Phrase(phrase) { Leading = 3f };

                titleCell.AddElement(ph);

                var valueCell = repo.CreateAbstractCell();
                valueCell.BorderColorBottom = new BaseColor(Color.LightSteelBlue);
                // Small captions get a 0.8 pt underline and every other size gets 1 pt.
                valueCell.BorderWidthBottom = element.Size == Caption.CaptionSize.Small ? 0.8f : 1f;
                var pdf = repo.Get(element.Content, parentWidth);

                // The content's first chunk gets the same Id as the anchor Name above, so the
                // anchor and the content share one destination key.
                SetGotoDestination(pdf.Element, element.Id ?? "");
                // The composite width is read from the rendered content before it is added to the
                // cell, and is reported as the result's content width.
                var e_width = pdf.CompositeWidth;
                valueCell.AddElement(pdf.Element);


                table.AddCell(titleCell);
                table.AddCell(valueCell);

                // The column widths are 0 and parentWidth, so the title column takes no horizontal
                // space and the content uses the full width.
                table.SetTotalWidth(new[] { 0f, parentWidth });
                table.HorizontalAlignment = Element.ALIGN_LEFT;

                // Only Big captions ask for extra space before the table.
                return new ReportPdfElement(table, element.Title, parentWidth, e_width) { BookmarkLevel = element.BookmarkLevel, LocalDestination = destination, AddSpaceBefore = element.Size == Caption.CaptionSize.Big };
            }
            catch (System.Exception ex)
            {
                // The element type name is logged only when an element exists; the exception
                // itself is always logged.
                if (element != null)
                {
                    Services.Logger.ServiceLog.Error("Pdf report: parsing element {0} failed", element.GetType().Name);
                }
                Services.Logger.ServiceLog.Error(ex);

                // On failure a null table with an empty title and zero content width takes the
                // caption's place, so the rest of the report can still render.
                return new ReportPdfElement(repo.CreateNullTable(), "", parentWidth, 0f);
            }
        }

        /// <summary>
        /// Finds the first chunk inside a chunk, a phrase or a table and sets its local
        /// destination. Tables are handled cell by cell, recursing into nested composite content.
        /// Other element types are left as they are. Exceptions are printed to the console and
        /// never rethrown.
        /// </summary>
        private void SetGotoDestination(IElement element, string destination)
        {
            try
            {
                switch (element.Type)
                {
                    case Element.CHUNK:
                        ((Chunk)element).SetLocalDestination(destination);
                        break;
                    case Element.PHRASE:
                        // Because of the break below, only the first chunk or anchor in the phrase
                        // is marked. For an anchor, its first child is cast to a Chunk and gets
                        // the destination.
                        var anchors = ((Phrase)element).Where((p) => p.Type == Element.CHUNK || p.Type == Element.ANCHOR); // GroupTitle is actually an anchor
                        if (anchors != null)
                        {
                            foreach (var chunk in anchors)
                            {
                                if (chunk.Type == Element.ANCHOR)
                                {
                                    ((Chunk)((Anchor)chunk)[0]).SetLocalDestination(destination);
                                }
                                else
                                {
                                    ((Chunk)chunk).SetLocalDestination(destination);
                                }
                                break;
                            }
                        }
                        break;
                    case Element.PTABLE:
                        // Cells from all rows are flattened, and the loop has no break, so each
                        // cell gets the destination on its own first chunk.
                        var cells = ((PdfPTable)element).Rows.SelectMany((p) => p.GetCells());
                        /*
                         * Mega Hack to deal with PdfCell in PdfCell. This is the first more nested element (Ptable, PdfCell).
                         * If we get a valid phrase, we try to find a Chunk that is the actual target
                         * If we get something else (another PdfPCell) we call this method recursively.
                         */
                        foreach (var cell in cells)
                        {
                            if (cell.CompositeElements != null)
                            {
                                var chunks = cell.CompositeElements.Where((c) => c.Type == Element.CHUNK);
                                // If the cell has direct chunk children, only the first one is
                                // marked. Otherwise the method recurses into the cell's first
                                // composite element, which may be a phrase or another table.
                                if (chunks.Count() > 0) // Is already a chunk
                                {
                                    foreach (var chunk in chunks)
                                    {
                                        ((Chunk)chunk).SetLocalDestination(destination);
                                        break;
                                    }
                                }
                                else
                                {
                                    // With an empty composite list, ElementAt(0) throws. The catch
                                    // below prints the message, and the remaining cells are not
                                    // visited.
                                    SetGotoDestination(cell.CompositeElements.ElementAt(0), destination);
                                }

                            }
                            else if (cell.Phrase != null)
                            {
                                // Cells in text mode expose a Phrase instead of composite
                                // elements. The same first-chunk-or-anchor rule as for a plain
                                // phrase applies.
                                var cellAnchors = cell.Phrase.Where((p) => p.Type == Element.CHUNK || p.Type == Element.ANCHOR); // GroupTitle is actually an anchor
                                if (cellAnchors != null)
                                {
                                    foreach (var chunk in cellAnchors)
                                    {
                                        if (chunk.Type == Element.ANCHOR)
                                        {
                                            ((Chunk)((Anchor)chunk)[0]).SetLocalDestination(destination);
                                        }
                                        else
                                        {
                                            ((Chunk)chunk).SetLocalDestination(destination);
                                        }
                                        break;
                                    }
                                }
                            }
                            else if (cell.Chunks.Count() > 0)
                            {
                                // The last fallback is the cell's first chunk, used when there is
                                // no composite content and no phrase.
                                cell.Chunks[0].SetLocalDestination(destination);
                            }
                        }
                        break;
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
    }
}
