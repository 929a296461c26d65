/*
 * Wraps an element's content in a one-cell, full-width table built with the Aspose.Words
 * DocumentBuilder. Cell borders come from the Border's four sides, and padding and shading come
 * from its Padding and Background. The builder's cell format is set before the cell is inserted.
 * Table padding and width are fixed after EndTable, and the borders are re-applied after
 * ClearBorders. Finally the builder moves into the cell and the content is written through the
 * repo.
 */
using Aspose.Words;
using Aspose.Words.Tables;
using Reports.NewDocumentReport.Elements.Content;
using System.Drawing;
using System.Linq;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public class BorderWriter : ElementWriter<Border>
    {
        public override void Write(Border element, Repo repo)
        {
            repo.PutBookmark(element.Id);
            var alreadyInTable = repo.DocumentBuilder.CurrentParagraph.IsInCell;
            if (!alreadyInTable)
            {
                repo.DocumentBuilder.StartTable();
            }

            var cellFormat = repo.DocumentBuilder.CellFormat;

            // Cleared first so no border left on the builder's cell format from earlier output
            // carries into this cell.
            cellFormat.Borders.ClearFormatting();

            // A missing side gets zero width and the background color; a present side's width is
            // scaled by 0.8, e.g. Width 2 → 1.6.
            cellFormat.Borders.Bottom.Color = element.Bottom != null ? element.Bottom.Color : element.Background;
            cellFormat.Borders.Bottom.LineWidth = element.Bottom != null ? element.Bottom.Width * 0.8 : 0.0;

            cellFormat.Borders.Top.Color = element.Top != null ? element.Top.Color : element.Background;
            cellFormat.Borders.Top.LineWidth = element.Top != null ? element.Top.Width * 0.8 : 0.0;

            cellFormat.Borders.Left.Color = element.Left != null ? element.Left.Color : element.Background;
            cellFormat.Borders.Left.LineWidth = element.Left != null ? element.Left.Width * 0.8 : 0.0;

            cellFormat.Borders.Right.Color = element.Right != null ? element.Right.Color : element.Background;
            cellFormat.Borders.Right.LineWidth = element.Right != null ? element.Right.Width * 0.8 : 0.0;

            var cell = repo.DocumentBuilder.InsertCell();
            repo.DocumentBuilder.EndRow();

            var table = repo.DocumentBuilder.EndTable();

            // Padding uses the same 0.8 factor as the borders, e.g. Padding 10 → 8 on every side.
            table.TopPadding = element.Padding * 0.8;
            table.BottomPadding = element.Padding * 0.8;
            table.RightPadding = element.Padding * 0.8;
            table.LeftPadding = element.Padding * 0.8;

            table.PreferredWidth = PreferredWidth.FromPercent(100);
            table.AutoFit(AutoFitBehavior.AutoFitToWindow);

            // With one row and one cell this is that cell's width after auto-fit; it is captured
            // here and written back to the cell below, after ClearBorders.
            var cellWidth = table.Rows.Cast<Row>().Select(r => r.Cells.Cast<Cell>().Sum(c => c.CellFormat.Width)).Max();
            // Clears the table and cell borders, then applies the cell borders from the builder's
            // cell format again.
            table.ClearBorders();
            foreach (var side in new[] { BorderType.Top, BorderType.Bottom, BorderType.Left, BorderType.Right })
            {
                // The builder's cell format still holds the values set above, so each side gets
                // back its style, color and width.
                cell.CellFormat.Borders[side].LineStyle = cellFormat.Borders[side].LineStyle;
                cell.CellFormat.Borders[side].Color = cellFormat.Borders[side].Color;
                cell.CellFormat.Borders[side].LineWidth = cellFormat.Borders[side].LineWidth;
            }
            cell.CellFormat.Width = cellWidth;

            table.Rows[0].RowFormat.HeightRule = HeightRule.Auto;

            // Shading is applied only for a non-transparent background, using the font's shading
            // color as the pattern's foreground.
            if (element.Background != Color.Transparent)
            {
                table.SetShading(TextureIndex.TextureNone, repo.DocumentBuilder.Font.Shading.ForegroundPatternColor, element.Background);
            }

            repo.DocumentBuilder.MoveTo(cell.FirstParagraph);
            repo.Write(element.Content);
        }
    }
}
