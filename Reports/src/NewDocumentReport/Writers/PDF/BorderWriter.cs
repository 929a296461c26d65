/*
 * Wraps one content element in a single-cell table whose four sides, background and padding come
 * from the Border element. The available width shrinks for padding and edges, the content is
 * rendered through the repository at that width, and the table is sized from the content's
 * composite width. A failure, or content the repository returns as null, yields the repository's
 * null table.
 */
using System;
using System.Drawing;
using Reports.NewDocumentReport.Elements.Content;
using Services.Logger;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class BorderWriter : ElementWriter<Border>
    {
        #region Overrides of ElementWriter<Border>

        public override ReportPdfElement Get(Border element, Repo repo, float parentWidth)
        {
            try
            {
                // The padding is converted to points once and then used both for the cell padding
                // and in every width calculation below.
                var padding = repo.PixelsToPoints(element.Padding);
                var cell = new PdfPCell()
                               {
                                   Padding = padding,
                                   RunDirection = PdfWriter.RUN_DIRECTION_LTR
                               };

                // The content loses 2 plus the padding on both sides. For example, width 100 with
                // padding 3 leaves 92. A zero width stays zero, which means no clamp applies
                // further down.
                if (parentWidth != 0)
                    parentWidth -= 2 + 2 * padding;

                var rpe = repo.Get(element.Content, parentWidth);
                if (rpe == null) return new ReportPdfElement(repo.CreateNullTable(), "", parentWidth, 0);

                cell.AddElement(rpe.Element);
                var table = repo.CreatePdfTable(1);
                // The table width is the content's composite width plus both paddings, capped at
                // the reduced width when that is nonzero. For example, composite 120 with padding
                // 3 gives 126, which is capped to 92.
                var totalWidth = rpe.CompositeWidth + 2 * padding;
                table.SetTotalWidth(new[] { parentWidth != 0 && totalWidth > parentWidth ? parentWidth : totalWidth });


                // A missing side gets width 0, so no line is drawn there. A transparent side still
                // sets its width but keeps the cell's default color.
                if (element.Bottom != null)
                {
                    if(element.Bottom.Color != Color.Transparent)
                        cell.BorderColorBottom = new BaseColor(element.Bottom.Color);
                    cell.BorderWidthBottom = repo.PixelsToPoints(element.Bottom.Width);
                }
                else
                    cell.BorderWidthBottom = 0;

                if (element.Left != null)
                {
                    if (element.Left.Color != Color.Transparent)
                        cell.BorderColorLeft = new BaseColor(element.Left.Color);
                    cell.BorderWidthLeft = repo.PixelsToPoints(element.Left.Width);
                }
                else
                    cell.BorderWidthLeft = 0;

                if (element.Right != null)
                {
                    if (element.Right.Color != Color.Transparent)
                        cell.BorderColorRight = new BaseColor(element.Right.Color);
                    cell.BorderWidthRight = repo.PixelsToPoints(element.Right.Width);
                }
                else
                    cell.BorderWidthRight = 0;

                if (element.Top != null)
                {
                    if (element.Top.Color != Color.Transparent)
                        cell.BorderColorTop = new BaseColor(element.Top.Color);
                    cell.BorderWidthTop = repo.PixelsToPoints(element.Top.Width);
                }
                else
                    cell.BorderWidthTop = 0;

                if (element.Background != Color.Transparent)
                    cell.BackgroundColor = new BaseColor(element.Background);

                table.AddCell(cell);

                // The width returned is the table's clamped total, while the composite width keeps
                // the unclamped content-plus-padding size.
                return new ReportPdfElement(table, "", table.TotalWidth, totalWidth);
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
