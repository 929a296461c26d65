/*
 * Places an icon image, or a blank indent, beside the element's rendered content in a one- or
 * two-column table. The icon column starts 12 wide and grows by the indent. A missing icon or
 * missing content drops that column, and if both are missing the result is a null table.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Grids;
using Services.Logger;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class IconWriter : ElementWriter<IconElement>
    {
        public override ReportPdfElement Get(IconElement element, Repo repo, float parentWidth)
        {
            try
            {
                // Starts the icon column at 12. The "empty" case adds its indent to this, and the
                // two-column layouts below subtract it from the content's width.
                var totalIconWidth = 12f;
                var totalContentWidth = 0.0f;

                if (parentWidth != 0)
                    parentWidth -= 2;
                PdfPTable table;

                var textTable = repo.CreateAbstractCell();
                textTable.PaddingLeft = 0;
                textTable.PaddingBottom = 0f;
                textTable.PaddingTop = 0;
                textTable.VerticalAlignment = Element.ALIGN_TOP;
                var contentTable = repo.CreateAbstractCell();
                contentTable.Padding = 0;
                // The icon cell is kept only for "empty" or for an id that IconRepo has. Otherwise
                // it is set to null and only the content remains.
                if (IconRepo.Instance.Has(element.IconId) || element.IconId == "empty")
                {
                    if (element.IconId == "empty")
                    {
                        textTable.AddElement(new Phrase(7, new Chunk("")));
                        // The indent is Tabbing times 5. For example, Tabbing 2 gives padding 10
                        // and an icon column of 22.
                        textTable.PaddingLeft = element.Tabbing * 5;
                        totalIconWidth += textTable.PaddingLeft;
                    }
                    else
                    {
                        using (var ms = new MemoryStream())
                        {
                            // The bitmap is saved as PNG bytes so the PDF library can load it.
                            IconRepo.Instance.Get(element.IconId).Data.Save(ms, ImageFormat.Png);
                            var img = Image.GetInstance(ms.ToArray());
                            if (img != null)
                            {
                                img.ScaleToFit(element.IconWidth, element.IconWidth);
                                var chunk = new Chunk(img, 0, 0);
                                // A non-empty Id makes the icon a local destination that internal
                                // links can jump to.
                                if ((element.Id ?? "").Length > 0)
                                {
                                    chunk.SetLocalDestination(element.Id);
                                }
                                textTable.AddElement(new Phrase(7, chunk));
                            }
                            else
                            {
                                textTable = null;
                            }
                        }
                    }
                }
                else
                {
                    textTable = null;
                }

                if (element.Content != null)
                {
                    // Content gets the parent width minus the icon column, so it fits beside
                    // the icon.
                    var rpe = repo.Get(element.Content, parentWidth - totalIconWidth);
                    contentTable.AddElement(rpe.Element);
                    totalContentWidth = rpe.CompositeWidth;
                }
                else
                {
                    contentTable = null;
                }


                // With neither part present, the null table is returned with composite width 2.
                if((contentTable == null) && (textTable == null))
                    return new ReportPdfElement(repo.CreateNullTable(), "", 0, 2);

                // Content alone spans the full width, and an icon alone takes only the icon
                // column. With both present, Position decides whether the icon comes first or
                // second.
                if (textTable == null)
                {
                    table = repo.CreatePdfTable(1);
                    table.SetTotalWidth(new[] {parentWidth});
                    table.AddCell(contentTable);
                }
                else if (contentTable == null)
                {
                    table = repo.CreatePdfTable(1);
                    table.AddCell(textTable);
                    table.SetTotalWidth(new[] {totalIconWidth});
                }
                else
                {
                    if (element.Position == IconElement.PositionType.Right)
                    {
                        table = repo.CreatePdfTable(2);
                        table.AddCell(contentTable);
                        table.AddCell(textTable);
                        table.SetTotalWidth(new[] {parentWidth - totalIconWidth, totalIconWidth});
                    }
                    else
                    {
                        table = repo.CreatePdfTable(2);
                        table.AddCell(textTable);
                        table.AddCell(contentTable);
                        table.SetTotalWidth(new[] { totalIconWidth, parentWidth - totalIconWidth });
                    }
                }
                // Locks the table to the widths set above instead of letting it stretch.
                table.LockedWidth = true;
                // The composite width is the icon column plus the content's composite width plus
                // 2.
                return new ReportPdfElement(table, "", table.TotalWidth, totalIconWidth + totalContentWidth + 2);
            }
            catch (Exception ex)
            {
                if (element != null) ServiceLog.Error("Pdf report: parsing element {0} failed", element.GetType().Name);
                ServiceLog.Error(ex);
                return new ReportPdfElement(repo.CreateNullTable(), "", parentWidth, 0);
            }
        }
    }
}
