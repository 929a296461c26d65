/*
 * Lays the grid's items out as a table whose column count and widths come from its Defs, placing
 * each rendered item in the next column and wrapping to a new row after the last. Each item is
 * rendered through the repository at its column's width. A failure is logged and becomes the null
 * table.
 */
using System;
using System.Linq;

using Reports.NewDocumentReport.Elements.Content;
using Reports.NewDocumentReport.Elements.Grids;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Services.Logger;
using Utils;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class GridWriter : ElementWriter<Grid>
    {
        #region Overrides of ElementWriter<Grid>

        public override ReportPdfElement Get(Grid element, Repo repo, float parentWidth)
        {
            try
            {
                if (parentWidth != 0)
                    parentWidth -= 2;

                // Without Defs there is one column, so every item gets its own row.
                var columnsCount = element.Defs != null ? element.Defs.Widths.Count() : 1;
                var table = repo.CreatePdfTable(columnsCount);
                table.KeepTogether = true;

                var widths = new float[columnsCount];
                if (element.Defs != null)
                {
                    // Unequal fractions are turned into integer percents, and any zero columns
                    // share what is left. For example, 0.3, 0, 0 gives 30, 35, 35, and a width of
                    // 200 then gives 60, 70, 70. If all fractions are equal, including all zero,
                    // the columns are split evenly.
                    if (element.Defs.Widths.Min() != element.Defs.Widths.Max())
                    {
                        var pwidths = element.Defs.Widths.Select(i => (int)(i * 100));
                        var noneMatched = pwidths.Where(w => w == 0).Count();
                        if (noneMatched > 0)
                        {
                            var remainder = (100 - pwidths.Sum()) / noneMatched;
                            pwidths = pwidths.Select(i => i == 0 ? remainder : i);
                        }
                        widths = pwidths.Select(p => parentWidth * p / 100).ToArray();
                    }
                    else
                    {
                        for (int i = 0; i < columnsCount; i++)
                            widths[i] = parentWidth / columnsCount;
                    }
                }
                else
                {
                    for (int i = 0; i < columnsCount; i++)
                        widths[i] = parentWidth / columnsCount;
                }

                table.SetTotalWidth(widths);
                int currentColumn = 0;
                // Alignments are used only when there is exactly one per column.
                bool supportAligns = element.Defs != null && element.Defs.Aligns != null &&
                                     element.Defs.Aligns.Length == widths.Length;
                foreach (var it in element.SelectMany(i => i))
                {
                    var res = repo.Get(it, widths[currentColumn]);
                    // A null result is skipped before the column advances, so the next item takes
                    // its place.
                    if (res == null) continue;
                    var column = currentColumn;
                    currentColumn = currentColumn == columnsCount - 1 ? 0 : currentColumn + 1;
                    var cellContent = new PdfPCell { Border = Rectangle.NO_BORDER, RunDirection = PdfWriter.RUN_DIRECTION_LTR };
                    var cell = cellContent;
                    var content = res.Element;
                    if (supportAligns)
                    {
                        // "L" aligns left and "R" aligns right. Any other code keeps the cell's
                        // default.
                        if (element.Defs.Aligns[column] == "L")
                            cell.HorizontalAlignment = Element.ALIGN_LEFT;
                        else if (element.Defs.Aligns[column] == "R")
                        {
                            cell.HorizontalAlignment = Element.ALIGN_RIGHT;
                        }
                    }
                    if (content!=null) 
                        cell.AddElement(content);
                    cell.SetLeading(6f,6f);
                    table.AddCell(cell);
                }
                // Fills a short final row with empty cells so the table closes cleanly.
                table.CompleteRow();
                return new ReportPdfElement(table, "", table.TotalWidth, widths.Sum());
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
