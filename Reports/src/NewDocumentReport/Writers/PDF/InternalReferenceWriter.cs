/*
 * Renders the content and links it to a target inside the document. The kind of element that comes
 * back decides how the link is attached. A phrase is wrapped in an anchor inside a one-cell table,
 * a table has chunks in its cells set to jump to the target, and anything else is passed through
 * unlinked. A failure gives the null table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Reports.NewDocumentReport.Elements;
using Services.Logger;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class InternalReferenceWriter : ElementWriter<InternalReference>
    {
        #region Overrides of ElementWriter<InternalReference>

        public override ReportPdfElement Get(InternalReference element, Repo repo, float parentWidth)
        {
            try
            {
                if (parentWidth != 0)
                    parentWidth -= 2;

                var rpe = repo.Get(element.Content, parentWidth);

                var content = rpe.Element;
                switch (content.Type)
                {
                    case Element.PHRASE:
                        {
                            // The anchor gets leading 6. Its reference is "#" plus the target, so
                            // "sec2" becomes "#sec2", and an empty target leaves the anchor
                            // without a reference.
                            var anchor = new Anchor((Phrase)content) { Leading = 6 };
                            if (!string.IsNullOrEmpty(element.Target))
                                anchor.Reference = string.Format("#{0}", element.Target);
                            var phrase = new Phrase { anchor };
                            var table = repo.CreatePdfTable(1);
                            var cellContent = new PdfPCell(phrase)
                                {
                                    RunDirection = PdfWriter.RUN_DIRECTION_LTR
                                };
                            table.AddCell(cellContent);
                            table.SetTotalWidth(new[] { parentWidth });
                            return new ReportPdfElement(table, "",
                                                      parentWidth,
                                                      rpe.CompositeWidth);
                        }
                    // Each non-null cell's first composite element is read as a list. The first
                    // chunk of its first anchor, and its first plain chunk, jump to Target, or to
                    // "" when Target is null.
                    case Element.PTABLE:
                            {
                                foreach (var row in ((PdfPTable) content).Rows)
                                {
                                    foreach (var cell in row.GetCells())
                                    {
                                        if (cell == null) continue;
                                        var elements = ((List<iTextSharp.text.IElement>)cell.CompositeElements[0]).Where(s => s.Type == Element.ANCHOR);
                                        if (elements.Count() > 0)
                                        {((Chunk) ((Anchor) elements.First())[0]).SetLocalGoto(element.Target ?? "");}
                                        var texts = ((List<iTextSharp.text.IElement>)cell.CompositeElements[0]).Where(s => s.Type == Element.CHUNK);
                                        if (texts.Count() > 0)
                                        {((Chunk)texts.First()).SetLocalGoto(element.Target ?? "");}
                                    }
                                }
                                // The width is the composite width capped at the available width,
                                // while the composite width itself is returned unchanged.
                                return new ReportPdfElement(content, "",
                                                            rpe.CompositeWidth > parentWidth ? parentWidth : rpe.CompositeWidth,
                                                            rpe.CompositeWidth);
                            }
                    // Other element kinds come back as they are, with no link added.
                    default:
                        return new ReportPdfElement(content, "",
                                                    parentWidth,
                                                    rpe.CompositeWidth);
                }
            }
            catch (Exception ex)
            {
                if (element != null) ServiceLog.Error("Pdf report: parsing element {0} failed", element.GetType().Name);
                ServiceLog.Error(ex);
                return new ReportPdfElement(repo.CreateNullTable(), "", parentWidth, 0);
            }
        }

        #endregion
    }
}
