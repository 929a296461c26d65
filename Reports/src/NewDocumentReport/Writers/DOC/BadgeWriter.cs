/*
 * Renders a Badge into the Aspose.Words document as one gray, gray-bordered cell with white bold
 * 9-point text, opening a table only when the builder is not already in a cell. The badge's color,
 * size and style are overwritten on the element itself. The table is closed and auto-fitted before
 * the text goes in, so the builder is moved back into the cell. The text is then written through a
 * StringWriter, which is given the hyperlink when one is set.
 */
using Aspose.Words;
using Aspose.Words.Tables;
using Reports.NewDocumentReport.Elements;
using System.Drawing;
using Reports.NewDocumentReport.Elements.Strings;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public class BadgeWriter : ElementWriter<Badge>
    {
        private readonly string _hyperlink;

        public BadgeWriter()
        {
            
        }
        public BadgeWriter(string hyperlink)
        {
            _hyperlink = hyperlink;
        }
        public override void Write(Badge element, Repo repo)
        {
            // Checked before anything is inserted, since inserting the cell changes where the
            // builder is.
            var alreadyInTable = repo.DocumentBuilder.CurrentParagraph.IsInCell;

            repo.PutBookmark(element.Id);

            if (!alreadyInTable)
            {
                repo.DocumentBuilder.StartTable();
            }

            var c = repo.DocumentBuilder.InsertCell();

            c.CellFormat.Borders.Color = Color.Gray;
            c.CellFormat.Borders.LineWidth = 1.00;
            repo.DocumentBuilder.Font.Bold = true;

            c.CellFormat.Shading.BackgroundPatternColor = Color.Gray;
            c.FirstParagraph.ParagraphFormat.Alignment = ParagraphAlignment.Left;

            // These assignments change the caller's Badge object, not just this output.
            element.Color = Color.White;
            element.Size = 9;
            element.Style = FontStyle.Bold;

            StringWriter sw = string.IsNullOrEmpty(_hyperlink) ? new StringWriter() : new StringWriter(_hyperlink);

            var t = repo.DocumentBuilder.EndTable();

            t.AllowAutoFit = false;
            t.AutoFit(AutoFitBehavior.AutoFitToWindow);
            // The text is written after the table is closed and sized, so the builder is moved
            // into the cell's first paragraph first.
            repo.DocumentBuilder.MoveTo(c.FirstParagraph);

            sw.Write((StringElement)element, repo);

            // Set after the text is written so the paragraph behind the text matches the cell's
            // gray.
            c.FirstParagraph.ParagraphFormat.Shading.BackgroundPatternColor = Color.Gray;
        }
    }
}
