/*
 * Renders a table element to PDF in one of two modes, chosen by ReturnReportPdfElement. In
 * translate mode, the headers and all rows go into one PdfPTable that is returned to the caller.
 * In flush mode, the header row is added to repo.Document as its own table. Each data row is then
 * built as a separate one-row table and added straight to the document, either through a
 * progress-reporting ReportTask or through a plain loop. Cell content comes from repo.Get at the
 * column's pixel width, body alignment comes from the matching header, and a canceled report stops
 * at the next row.
 */
namespace Reports.NewDocumentReport.Writers.PDF
{
    using System;
    using System.Linq;
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using static ReportBase.Report;
    using Reports.NewDocumentReport.Elements;
    using Reports.NewDocumentReport.Elements.Grids;
    using Reports.NewDocumentReport.Elements.Tables;
    using Services.Logger;
    using TableElement = Reports.NewDocumentReport.Elements.Tables.TableElement;
    using Header = Reports.NewDocumentReport.Elements.Tables.Header;
    using IElement = Reports.NewDocumentReport.Elements.IElement;
    using Row = Reports.NewDocumentReport.Elements.Grids.Row;

    public class TableWriter : ElementWriter<TableElement>
    {
        /// <summary>
        /// Only translate mode returns an element. Flush mode has already written to repo.Document
        /// and returns null. Any exception, including one caused by a null element, is logged and
        /// also returns null, so callers must accept null.
        /// </summary>
        public override ReportPdfElement Get(TableElement element, Repo repo, float parentWidth)
        {
            try
            {
                if (element.ReturnReportPdfElement)
                {
                    return TranslateTableElement(element, repo, parentWidth);
                }
                FlushTableElement(element, repo, parentWidth);
                return null;
            }
            catch (Exception ex)
            {
                if (element != null)
                    ServiceLog.Error("Pdf report: parsing element {0} failed", element.GetType().Name);
                ServiceLog.Error(ex);
                return null;
            }
        }


        /// <summary>
        /// Builds the whole table in memory: an optional header row, then one table row per data
        /// row. Returns null for an empty table, a canceled report or an exception.
        /// </summary>
        private static ReportPdfElement TranslateTableElement(TableElement element, Repo repo, float parentWidth)
        {
            try
            {
                // Two units come off a non-zero width before it is shared among the columns, e.g.
                // 500 becomes 498; zero stays zero.
                if (parentWidth != 0f)
                    parentWidth -= 2;

                if (!element.Any())
                {
                    return null;
                }

                // The column count comes from the first row's cell count, not from the headers.
                var columnsCount = element.ElementAt(0).Count();

                // Header widths are scaled into absolute widths within parentWidth. They are
                // applied only when their count matches the column count. Otherwise the table
                // keeps its default widths, though cells are still rendered at these widths.
                var columnWidths = repo.CalculateWidthInPixels(element.Headers.Select(w => (float) w.Width).ToArray(), parentWidth);

                int columnCounter = 0;
                var table = repo.CreatePdfTable(columnsCount);
                if (columnWidths.Count() == columnsCount)
                    table.SetTotalWidth(columnWidths);
                if (!element.NoHeaders)
                {
                    // An empty color falls back to light gray; otherwise only its red, green and
                    // blue parts are used.
                    var headerColor = element.HeadersColor.IsEmpty
                                          ? BaseColor.LightGray
                                          : new BaseColor(element.HeadersColor.R, element.HeadersColor.G,
                                                          element.HeadersColor.B);

                    foreach (Header header in element.Headers)
                    {
                        var cell = new PdfPCell
                                       {
                                           BackgroundColor = headerColor,
                                           Padding = 5f,
                                           BorderColor = BaseColor.Gray,
                                           RunDirection = PdfWriter.RUN_DIRECTION_RTL
                                       };
                        var elementAwfulWay = repo.Get(header, columnWidths[columnCounter]);
                        var pdfelement = elementAwfulWay.Element;
                        // Only HeaderCentered centers a header cell; other alignments leave the
                        // cell's default.
                        if (header.Alignment == CellAlignment.HeaderCentered)
                        {
                            cell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                        }
                        cell.AddElement(pdfelement);
                        table.AddCell(cell);
                        columnCounter++;
                    }
                    table.CompleteRow();
                    if (!element.ReturnReportPdfElement)
                        repo.Document.Add(table);
                }
                // i starts at 2 and rises once per row. With AlternateRowColors, the first data
                // row is therefore shaded 250,250,250, the second is white, and so on.
                int i = 2;
                // rows
                var totalRows = element.Count;
                var totalCols = element.Headers.Count;

                // rowNumber is 1-based, so the gridline rule can find the first row (1) and the
                // last (totalRows).
                int rowNumber = 0;

                foreach (Row row in element)
                {
                    rowNumber++;
                    // Cancellation is checked before each row and drops the partly built table.
                    if (repo.Report.Canceled)
                        return null;
                    columnCounter = 0;
                    foreach (IElement cellElement in row)
                    {
                        var rowTableCell = new PdfPCell
                                               {
                                                   BorderColor = BaseColor.Gray,
                                                   VerticalAlignment = Element.ALIGN_TOP,
                                                   RunDirection = PdfWriter.RUN_DIRECTION_RTL,
                                                   BorderWidth = element.BorderWidth
                                               };

                        // Body alignment comes from the header at the same column index, so a row
                        // must not have more cells than there are headers. HeaderCentered and any
                        // other value leave the default alignment.
                        switch (element.Headers[columnCounter].Alignment)
                        {
                            case CellAlignment.Left:
                                rowTableCell.HorizontalAlignment = Element.ALIGN_LEFT;
                                break;

                            case CellAlignment.Right:
                                rowTableCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                break;

                            case CellAlignment.Center:
                                rowTableCell.HorizontalAlignment = Element.ALIGN_CENTER;
                                break;
                        }

                        // Without gridlines, only the outer frame keeps borders: top on the first
                        // row, bottom on the last, left on the first column, right on the last. In
                        // a 3-row, 2-column table, the middle row's left cell gets only a left
                        // border.
                        if (element.WithoutGridlines)
                        {
                            rowTableCell.BorderWidthTop = rowNumber == 1 ? element.BorderWidth : 0;
                            rowTableCell.BorderWidthBottom = rowNumber == totalRows ? element.BorderWidth : 0;
                            rowTableCell.BorderWidthLeft = columnCounter == 0 ? element.BorderWidth : 0;
                            rowTableCell.BorderWidthRight = columnCounter == totalCols - 1 ? element.BorderWidth : 0;
                        }
                        // A null result still adds the cell, empty, so every row keeps its cell
                        // count and columns stay aligned.
                        var reportPdfElement = repo.Get(cellElement, columnWidths[columnCounter]);
                        if (reportPdfElement != null)
                        {
                            var iTextElement = reportPdfElement.Element;
                            rowTableCell.AddElement(iTextElement);
                        }

                        if (element.AlternateRowColors)
                            rowTableCell.BackgroundColor = i % 2 == 0
                                                               ? new BaseColor(250, 250, 250)
                                                               : BaseColor.White;

                        rowTableCell.BorderColor = BaseColor.Gray;

                        table.AddCell(rowTableCell);
                        columnCounter++;
                    }
                    i++;
                    table.CompleteRow();
                    // These table-wide settings are set again after each row. The values left at
                    // the end are what the returned table carries: left aligned, no repeated
                    // header or footer rows, and no spacing.
                    table.HorizontalAlignment = Element.ALIGN_LEFT;

                    table.FooterRows = 0;
                    table.HeaderRows = 0;
                    table.SpacingBefore = 0;
                    table.SpacingAfter = 0;
                }
                return new ReportPdfElement(table, "", parentWidth);
            }
            catch (Exception ex)
            {
                // Failures inside the table build are logged here and give null, which Get passes
                // on.
                if (element != null)
                    ServiceLog.Error("Pdf report: parsing element {0} failed", element.GetType().Name);
                ServiceLog.Error(ex);
                return null;
            }
        }
        /// <summary>
        /// Streams the table into repo.Document: the header row as one table, then each data row as
        /// its own one-row table, added as soon as it is built. Rows added before a cancellation or
        /// an exception therefore stay in the document.
        /// </summary>
        private static void FlushTableElement(TableElement element, Repo repo, float parentWidth)
        {
            try
            {
                // Uses the same width reduction and empty check as translate mode.
                if (parentWidth != 0f)
                    parentWidth -= 2;
                if (!element.Any())
                {
                    return;
                }

                var columnsCount = element.ElementAt(0).Count();

                var columnWidths = repo.CalculateWidthInPixels(element.Headers.Select(w => (float) w.Width).ToArray(),
                                                               parentWidth);
                int columnCounter = 0;

                // Inner row tables and tables with NoHeaders write no header row. Here the widths
                // are applied without checking their count against the columns.
                if (!element.NoHeaders && element.IsInnerRowTable == false)
                {
                    var table = repo.CreatePdfTable(columnsCount);
                    table.SetTotalWidth(columnWidths);

                    var headerColor = element.HeadersColor.IsEmpty
                                          ? BaseColor.LightGray
                                          : new BaseColor(element.HeadersColor.R, element.HeadersColor.G,
                                                          element.HeadersColor.B);

                    foreach (Header header in element.Headers)
                    {
                        var cell = new PdfPCell
                                       {
                                           BackgroundColor = headerColor,
                                           Padding = 5f,
                                           BorderColor = BaseColor.Gray,
                                           RunDirection = PdfWriter.RUN_DIRECTION_RTL
                                       };

                        var elementAwfulWay = repo.Get(header, columnWidths[columnCounter]);

                        var headerelement = elementAwfulWay.Element;

                        if (header.Alignment == CellAlignment.HeaderCentered)
                        {
                            cell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                        }

                        cell.AddElement(headerelement);

                        table.AddCell(cell);
                        columnCounter++;
                    }
                    table.CompleteRow();
                    repo.Document.Add(table);
                }
                // i drives both row shading and periodic flushing. It starts at 2, so the first
                // row is shaded and the second white, as in translate mode.
                int i = 2;
                // rows
                if (element.NotiFyProgressRow)
                {
                    int rowNumber = 0;
                    var rowsCount = element.Count;
                    var columnCount = element.Headers.Count;
                    // With NotiFyProgressRow set, rows are fed through a ReportTask built from
                    // NotifyMessage, the element, Total and FirstIndex. The task is disposed once
                    // the run ends, and the row body matches the plain loop below.
                    ReportTask<Row> task = repo.Report.CreateTask(element.NotifyMessage, element, true, element.Total,
                                                                  element.FirstIndex);
                    using (task)
                    {
                        task.Run(row =>
                                     {
                                         // Returning here only ends this row's callback, not the
                                         // task itself.
                                         if (repo.Report.Canceled)
                                             return;
                                         // Every row gets a fresh table with the same column
                                         // widths, so the separate row tables line up as one grid.
                                         var rowTable = repo.CreatePdfTable(columnsCount);
                                         rowTable.SetTotalWidth(columnWidths);
                                         // columnCounter and rowNumber are captured locals.
                                         // rowNumber carries over from one callback to the next,
                                         // while columnCounter is reset for each row.
                                         columnCounter = 0;
                                         rowNumber ++;
                                         foreach (IElement cellElement in row)
                                         {
                                             var rowTableCell = new PdfPCell
                                             {
                                                 BorderColor = BaseColor.Gray,
                                                 VerticalAlignment = Element.ALIGN_TOP,
                                                 RunDirection = PdfWriter.RUN_DIRECTION_RTL,
                                                 BorderWidth = element.BorderWidth,
                                                 PaddingTop = 0
                                             };
                                             if (element.WithoutGridlines)
                                             {
                                                 rowTableCell.BorderWidthTop = rowNumber == 1 ? element.BorderWidth : 0;
                                                 // rowsCount is the element's Count, so the bottom
                                                 // border lands on the row whose 1-based number
                                                 // equals it.
                                                 rowTableCell.BorderWidthBottom = rowNumber == rowsCount ? element.BorderWidth : 0;
                                                 rowTableCell.BorderWidthLeft = columnCounter == 0 ? element.BorderWidth : 0;
                                                 rowTableCell.BorderWidthRight = columnCounter == columnCount - 1 ? element.BorderWidth : 0;
                                             }
                                             var reportPdfElement = repo.Get(cellElement, columnWidths[columnCounter]);
                                             // A null result leaves the cell plain, with no
                                             // shading or alignment. A result whose inner element
                                             // is null gets an empty Chunk instead.
                                             if (reportPdfElement != null)
                                             {
                                                 var pdfelement = reportPdfElement.Element;
                                                 if (element.AlternateRowColors)
                                                     rowTableCell.BackgroundColor = i%2 == 0
                                                                                        ? new BaseColor(250, 250, 250)
                                                                                        : BaseColor.White;
                                                 switch (element.Headers[columnCounter].Alignment)
                                                 {
                                                     case CellAlignment.Left:
                                                         rowTableCell.HorizontalAlignment = Element.ALIGN_LEFT;
                                                         break;

                                                     case CellAlignment.Right:
                                                         rowTableCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                                         break;

                                                     case CellAlignment.Center:
                                                         rowTableCell.HorizontalAlignment = Element.ALIGN_CENTER;
                                                         break;
                                                 }

                                                 if (pdfelement == null)
                                                 {
                                                     rowTableCell.AddElement(new Chunk(""));
                                                 }
                                                 else
                                                 {
                                                     rowTableCell.AddElement(pdfelement);
                                                 }
                                             }
                                             rowTableCell.BorderColor = BaseColor.Gray;
                                             rowTable.AddCell(rowTableCell);
                                             columnCounter++;
                                         }
                                         // A row may split across pages only when its table is at
                                         // least one page tall; otherwise it is kept whole. With a
                                         // page height of 842 points, a 300-point row stays whole
                                         // and a 900-point row may split.
                                         rowTable.SplitRows = rowTable.TotalHeight >= repo.Document.PageSize.Height;
                                         rowTable.CompleteRow();
                                         rowTable.HorizontalAlignment = Element.ALIGN_LEFT;
                                         rowTable.FooterRows = 0;
                                         rowTable.HeaderRows = 0;
                                         rowTable.SpacingBefore = 0;
                                         rowTable.SpacingAfter = 0;
                                         repo.Document.Add(rowTable);
                                         rowTable.FlushContent();
                                         repo.Document.Add(new Paragraph(" ") {Leading = 0});
                                         // The PdfWriter is flushed roughly every 200 rows. i is
                                         // 201 after row 200, so the first flush happens there; i
                                         // then restarts at 1, and the next flush comes after row
                                         // 401. The restart also shifts the shading pattern.
                                         if (i > 200)
                                         {
                                             i = 0;
                                             repo.Writer.Flush();
                                         }
                                         i++;
                                     });
                    }
                }
                else
                {
                    // Same per-row layout without progress reporting. A return on cancel here ends
                    // the method and leaves the rows written so far in the document.
                    int rowNumber = 0;
                    var rowsCount = element.Count;
                    var columnCount = element.Headers.Count;
                    foreach (Row row in element)
                    {
                        if (repo.Report.Canceled)
                            return;
                        var rowTable = repo.CreatePdfTable(columnsCount);
                        rowTable.SetTotalWidth(columnWidths);
                        columnCounter = 0;
                        rowNumber++;
                        foreach (IElement cellElement in row)
                        {
                            var rowTableCell = new PdfPCell
                            {
                                BorderColor = BaseColor.Gray,
                                VerticalAlignment = Element.ALIGN_TOP,
                                RunDirection = PdfWriter.RUN_DIRECTION_RTL,
                                BorderWidth = element.BorderWidth,
                                PaddingTop = 0
                            };
                            if (element.WithoutGridlines)
                            {
                                rowTableCell.BorderWidthTop = rowNumber == 1 ? element.BorderWidth : 0;
                                rowTableCell.BorderWidthBottom = rowNumber == rowsCount ? element.BorderWidth : 0;
                                rowTableCell.BorderWidthLeft = columnCounter == 0 ? element.BorderWidth : 0;
                                rowTableCell.BorderWidthRight = columnCounter == columnCount - 1 ? element.BorderWidth : 0;
                            }
                            var reportPdfElement = repo.Get(cellElement, columnWidths[columnCounter]);
                            // A null result leaves the cell empty and unstyled, but the cell is
                            // still added so the columns stay in place.
                            if (reportPdfElement != null)
                            {
                                var pdfelement = reportPdfElement.Element;
                                
                                if (element.AlternateRowColors)
                                    rowTableCell.BackgroundColor = i%2 == 0
                                                                       ? new BaseColor(250, 250, 250)
                                                                       : BaseColor.White;
                                switch (element.Headers[columnCounter].Alignment)
                                {
                                    case CellAlignment.Left:
                                        rowTableCell.HorizontalAlignment = Element.ALIGN_LEFT;
                                        break;

                                    case CellAlignment.Right:
                                        rowTableCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                                        break;

                                    case CellAlignment.Center:
                                        rowTableCell.HorizontalAlignment = Element.ALIGN_CENTER;
                                        break;
                                }

                                    rowTableCell.AddElement(pdfelement);
                                }
                            rowTableCell.BorderColor = BaseColor.Gray;
                            rowTable.AddCell(rowTableCell);
                            columnCounter++;

                                    }
                        // As in the task branch, rows split across pages only when the row table
                        // is at least a page tall.
                        rowTable.SplitRows = rowTable.TotalHeight >= repo.Document.PageSize.Height;
                        rowTable.CompleteRow();
                        rowTable.HorizontalAlignment = Element.ALIGN_LEFT;
                        rowTable.FooterRows = 0;
                        rowTable.HeaderRows = 0;
                        rowTable.SpacingBefore = 0;
                        rowTable.SpacingAfter = 0;
                        repo.Document.Add(rowTable);
                        rowTable.FlushContent();
                        repo.Document.Add(new Paragraph(" ") { Leading = 0 });
                        // Flushes the writer on the same roughly 200-row schedule as the task
                        // branch.
                        if (i > 200)
                        {
                            i = 0;
                            repo.Writer.Flush();
                        }
                        i++;

                    }
                    }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed; rows already added stay in the document.
                if (element != null)
                    ServiceLog.Error("Pdf report: parsing element {0} failed", element.GetType().Name);
                ServiceLog.Error(ex);
            }
        }
    }
}
