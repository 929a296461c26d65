/*
 * Lays out a stack's children as PDF through repo.Get, which hands each child to the writer for
 * its type. A vertical stack becomes a one-column table with one padded cell per child and reports
 * the widest child's composite width. A horizontal stack becomes a single-row table of
 * side-by-side cells when any child rendered as a PdfPTable. Otherwise it joins all children into
 * one right-to-left Phrase inside a one-cell table. Any exception is logged and replaced by
 * repo.CreateNullTable() with zero width.
 */
namespace Reports.NewDocumentReport.Writers.PDF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using Reports.NewDocumentReport.Elements;
    using Reports.NewDocumentReport.Elements.Collections;
    using Services.Logger;
    using Stack = Reports.NewDocumentReport.Elements.Collections.Stack;
    using IElement = Reports.NewDocumentReport.Elements.IElement;

    public class StackWriter : ElementWriter<Stack>
    {
        public override ReportPdfElement Get(Stack element, Repo repo, float parentWidth)
        {
            try
            {
                // Null children are dropped before rendering; only the vertical branch uses this
                // query.
                var elements = element.Cast<IElement>().Where(e => e != null);

                if (element.Orientation == Stack.OrientationType.Vertical)
                {
                    var pdfTable = repo.CreatePdfTable(1);
                    pdfTable.SetTotalWidth(new[] {parentWidth});
                    float maxWidth = 0;
                    // Every child is rendered at the full parentWidth, and null results are
                    // skipped. maxWidth keeps the largest composite width, e.g. children of 40, 75
                    // and 60 give 75. A child whose element is null still counts toward it but
                    // gets no cell.
                    foreach (var reportPdfElement in elements.Select(childElement => repo.Get(childElement, parentWidth)).Where(reportPdfElement => reportPdfElement != null))
                    {
                        if (reportPdfElement.CompositeWidth > maxWidth)
                            maxWidth = reportPdfElement.CompositeWidth;

                        var iTextElement = reportPdfElement.Element;
                        if (iTextElement == null)
                        {
                            continue;
                        }
                        // One unit of side padding and none above or below keeps stacked children
                        // close together.
                        var cell = repo.CreateAbstractCell();
                        cell.PaddingLeft = 1f;
                        cell.PaddingRight = 1f;
                        cell.PaddingBottom = 0f;
                        cell.PaddingTop = 0f;
                        cell.AddElement(iTextElement);
                        pdfTable.AddCell(cell);
                    }

                    return new ReportPdfElement(pdfTable, "", parentWidth, maxWidth);
                }
                else
                {
                    // Null rendered results are filtered out, and each query and loop below
                    // enumerates the filtered sequence again.
                    var reportPdfElements = repo.Get(element.Cast<IElement>(), parentWidth).Where(s => s != null);

                    // table
                    if (reportPdfElements.Where(i => i.Element is PdfPTable).Count() > 0)
                    {
                        var cellscount = reportPdfElements.Where(i => i != null).Count();
                        if (cellscount == 0)
                            return null;
                        var cells = new List<PdfPCell>();
                        var widths = new List<float>();
                        // Only results with a non-null element become cells, each sized at its
                        // composite width plus two. Children of 48 and 30 give widths 50 and 32,
                        // which become relative column shares, and a reported width of 82.
                        foreach (var p in reportPdfElements)
                        {
                            var el = p.Element;
                            var c = repo.CreateAbstractCell();
                            if(el!=null)
                            {
                                c.AddElement(el);
                                widths.Add(p.CompositeWidth + 2);
                                cells.Add(c);
                            }
                        }
                        // The column count equals the number of cells kept, so SetWidths gets one
                        // width per column and CompleteRow closes the single row.
                        var table = repo.CreatePdfTable(cells.Count());
                        table.SetWidths(repo.CalculateWidthPercents(widths.ToArray()));
                        table.SplitRows = false;
                        foreach (var c in cells)
                            table.AddCell(c);
                        table.CompleteRow();
                        return new ReportPdfElement(table, "", parentWidth, widths.Sum());
                    }

                    // !table
                    var pdfTable = repo.CreatePdfTable(1);
                    pdfTable.SetTotalWidth(new[] {parentWidth});
                    pdfTable.SplitRows = false;
                    // Every element is appended to one Phrase. The reported width is the table's
                    // total width, which was set to parentWidth.
                    var builder = new Phrase();
                    float maxWidth = 0;
                    foreach (var reportPdfElement in reportPdfElements)
                    {
                        var iTextElement = reportPdfElement.Element;
                        maxWidth += reportPdfElement.CompositeWidth + 2;
                        builder.Add(iTextElement);
                    }

                    // The cell has no border and a right-to-left run direction, so the phrase
                    // flows from the cell's right edge.
                    var cell1 = new PdfPCell(builder) {Border = PdfPCell.NO_BORDER, RunDirection = PdfWriter.RUN_DIRECTION_RTL};
                    pdfTable.AddCell(cell1);
                    return new ReportPdfElement(pdfTable, "", parentWidth, pdfTable.TotalWidth);
                }
            }
            catch (Exception ex)
            {
                if(element!=null)
                    ServiceLog.Error("Pdf report: parsing element {0} failed", element.GetType().Name);
                ServiceLog.Error(ex);
                return new ReportPdfElement(repo.CreateNullTable(), "", parentWidth, 0);
            }
        }
    }
}
