/*
 * Writes a Caption as a full-width, left-aligned single-cell table whose only visible border is a
 * 2-point steel-blue bottom line, with the content inside. When Content is null, only a new
 * paragraph, cleared formatting and the bookmark are written. After the content, the builder moves
 * to the document end and starts a new paragraph, so later output begins below the caption.
 */
using Aspose.Words;
using Aspose.Words.Tables;
using Reports.NewDocumentReport.Elements.Specialized;
using System.Drawing;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public class CaptionWriter : ElementWriter<Caption>
    {
        public override void Write(Caption element, Repo repo)
        {
            repo.DocumentBuilder.InsertParagraph();
            repo.ClearFormatting();

            repo.PutBookmark(element.Id);

            if (element.Content != null)
            {
                var alreadyInTable = repo.DocumentBuilder.CurrentParagraph.IsInCell;
                Table table = null;
                if (!alreadyInTable)
                {
                    repo.DocumentBuilder.StartTable();
                }

                var cell = repo.DocumentBuilder.InsertCell();
                cell.CellFormat.PreferredWidth = PreferredWidth.FromPercent(100);
                cell.CellFormat.Borders.Top.Color = Color.White;
                cell.CellFormat.Borders.Left.Color = Color.White;
                cell.CellFormat.Borders.Right.Color = Color.White;
                cell.CellFormat.Borders.Bottom.LineWidth = 2;
                cell.CellFormat.Borders.Bottom.Color = Color.SteelBlue;
                repo.DocumentBuilder.EndRow();

                table = repo.DocumentBuilder.EndTable();

                table.AutoFit(AutoFitBehavior.AutoFitToWindow);
                // SetBorders must come before SetBorder: it removes every line, and the next call
                // restores only the bottom one; reversing them would leave no border.
                table.SetBorders(LineStyle.None, 0, Color.White);
                table.SetBorder(BorderType.Bottom, LineStyle.Single, 2, Color.SteelBlue, true);
                table.Alignment = TableAlignment.Left;
                repo.DocumentBuilder.MoveTo(cell.FirstParagraph);

                repo.Write(element.Content);

                // Moving to the document end also leaves any outer cell the caption was written
                // in.
                repo.DocumentBuilder.MoveToDocumentEnd();
                repo.DocumentBuilder.InsertParagraph();
            }
        }
    }
}
