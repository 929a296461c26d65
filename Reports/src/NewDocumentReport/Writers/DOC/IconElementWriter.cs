/*
 * Writes an icon element after its bookmark in one of four layouts chosen by its content. The icon
 * id "empty" gives indentation tabs, three spaces and the content with no image. Null content
 * gives the icon alone, 16 points wide, and string content gives the icon, a space and the text.
 * Any other content goes into a borderless two-cell table with the icon left and the content
 * right. Icons come from IconRepo as PNG, and a hyperlink given at construction is set on the
 * image.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using ParagraphAlignment = Aspose.Words.ParagraphAlignment;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public class IconElementWriter : ElementWriter<IconElement>
    {
        /// <summary>
        /// Set only by the hyperlink constructor, which the reference writers use; when null or
        /// empty, no link is set.
        /// </summary>
        private readonly string _hyperlink;
        public IconElementWriter()
        {
        }

        public IconElementWriter(string hyperlink)
        {
            _hyperlink = hyperlink;
        }

        public override void Write(IconElement element, Repo repo)
        {
            repo.PutBookmark(element.Id);
            
            if (element.IconId == "empty")
            {
                // A Tabbing of 2 writes two tabs; zero or negative still writes one.
                if (((IElement)element).Tabbing > 0)
                {
                    for (int i = 0; i < ((IElement)element).Tabbing; i++)
                        repo.DocumentBuilder.Write(ControlChar.Tab);
                }
                else
                {
                    repo.DocumentBuilder.Write(ControlChar.Tab);
                }
                repo.DocumentBuilder.Write("   ");
                repo.Write(element.Content);
            }
            else if (element.Content == null)
            {
                using (var stream = new MemoryStream())
                {
                    Bitmap bitmap = IconRepo.Instance.Get(element.IconId).Data;
                    
                    // Scales to 16 points wide while keeping the aspect ratio: a 32×24 bitmap
                    // gives k = 0.5 and a 16×12 image.
                    double k = ((double) 16)/bitmap.Width;
                    double width = bitmap.Width*k;
                    double height = bitmap.Height*k;

                    // The bitmap is fetched again and encoded as PNG into the stream that
                    // InsertImage reads.
                    IconRepo.Instance.Get(element.IconId)
                        .Data.Save(stream, ImageFormat.Png);

                    var icon = repo.DocumentBuilder.InsertImage(stream, width, height);
                    icon.VerticalAlignment = VerticalAlignment.Center;
                    icon.HorizontalAlignment = HorizontalAlignment.Center;
                    icon.AllowOverlap = false;
                    
                    if (!string.IsNullOrEmpty(_hyperlink))
                    {
                        icon.HRef = _hyperlink;
                    }
                }
            }
            else if (typeof (StringElement).IsAssignableFrom(element.Content.GetType()))
            {
                using (var stream = new MemoryStream())
                {
                    Bitmap bitmap = IconRepo.Instance.Get(element.IconId).Data;

                    double k = ((double)16) / bitmap.Width;
                    double width = bitmap.Width * k;
                    double height = bitmap.Height * k;

                    IconRepo.Instance.Get(element.IconId)
                        .Data.Save(stream, ImageFormat.Png);

                    var icon = repo.DocumentBuilder.InsertImage(stream, width, height);
                    icon.VerticalAlignment = VerticalAlignment.Center;
                    icon.HorizontalAlignment = HorizontalAlignment.Center;
                    icon.AllowOverlap = false;
                    if (!string.IsNullOrEmpty(_hyperlink))
                    {
                        icon.HRef = _hyperlink;
                    }
                    // The space separates icon and text, and the text's StringWriter is given the
                    // same hyperlink.
                    repo.DocumentBuilder.Write(" ");
                    new StringWriter(_hyperlink).Write(element.Content, repo);
                }
            }
            else
            {
                // A new table is started only outside a cell; inside one, the cells are inserted
                // without StartTable.
                bool isInTheCell = repo.DocumentBuilder.CurrentParagraph.IsInCell;
                if (!isInTheCell)
                {
                    repo.DocumentBuilder.StartTable();
                }
                Cell imageCell = repo.DocumentBuilder.InsertCell();
                imageCell.FirstParagraph.ParagraphFormat.Alignment = ParagraphAlignment.Right;

                Cell contentCell = repo.DocumentBuilder.InsertCell();
                contentCell.FirstParagraph.ParagraphFormat.Alignment = ParagraphAlignment.Left;
                contentCell.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;

                // The table is closed at once with one row of two empty cells, which are filled
                // later by moving the cursor into them.
                Table table = repo.DocumentBuilder.EndTable();

                table.TopPadding = 0;
                table.BottomPadding = 0;
                table.RightPadding = 2;
                table.LeftPadding = 2;

                table.PreferredWidth = PreferredWidth.FromPercent(100);

                table.AllowAutoFit = true;
                // AutoFitToWindow stretches the table to the available width so the cell widths
                // can be read back as the full row width.
                table.AutoFit(AutoFitBehavior.AutoFitToWindow);
                
                // totalCellFormatWidth is the widest row's sum of cell widths; the content cell
                // first gets all but 12 points, the room for the 12×12 icon.
                double totalCellFormatWidth = table.Rows.Cast<Row>().Select(r => r.Cells.Cast<Cell>().Sum(c => c.CellFormat.Width)).Max();
                contentCell.CellFormat.Width = totalCellFormatWidth - 12;
                contentCell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(totalCellFormatWidth - 12);

                // The cursor stays inside the content cell afterwards; DocWriter moves to the
                // document end after each top-level element.
                repo.DocumentBuilder.MoveTo(imageCell.FirstParagraph);

                using (var stream = new MemoryStream())
                {
                    IconRepo.Instance.Get(element.IconId)
                        .Data.Save(stream, ImageFormat.Png);

                    var icon = repo.DocumentBuilder.InsertImage(stream, 12, 12);
                    icon.AllowOverlap = false;
                    icon.VerticalAlignment = VerticalAlignment.Center;
                    if (!string.IsNullOrEmpty(_hyperlink))
                    {
                        icon.HRef = _hyperlink;
                    }
                }

                repo.DocumentBuilder.MoveTo(contentCell.FirstParagraph);
                repo.Write(element.Content);

                table.ClearBorders();

                // The image cell gets its measured content width plus 4, and the content cell gets
                // the total minus that plus 4; a total of 500 and a measured 12 give 16 and 488.
                var contentCellWidth = repo.CalculateWidthOfCellContent(imageCell) + 4;
                var cellWidth = totalCellFormatWidth - contentCellWidth + 4;

                imageCell.CellFormat.Width = contentCellWidth;
                imageCell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(contentCellWidth);

                contentCell.CellFormat.Width = cellWidth;
                contentCell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(cellWidth);

                // Turning autofit off keeps these fixed widths.
                table.AllowAutoFit = false;
            }
        }
    }
}
