/*
 * Inserts an image file after the element's bookmark, shrinks it to fit a limit box and centres
 * it. Outside a table the limits are 0.8 of the element's width and height, with 16 for a zero
 * width and the width limit for a zero height. Inside a cell they become the cell width and, when
 * set, the row height. A file that does not exist writes only the bookmark.
 */
using System.Drawing;
using System.IO;
using Aspose.Words;
using Aspose.Words.Tables;
using Reports.NewDocumentReport.Elements.Specialized;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public class ImageScrWriter : ElementWriter<ImageSrc>
    {
        private readonly string _hyperlink;

        public ImageScrWriter()
        {
        }

        public ImageScrWriter(string hyperlink)
        {
            _hyperlink = hyperlink;
        }

        public override void Write(ImageSrc element, Repo repo)
        {
            bool isInTheCell = repo.DocumentBuilder.CurrentParagraph.IsInCell;
            var pKeyColor = Color.Empty;

            double k = 0.8;
            // Example: Width 100 and Height 0 give limits of 80×80.
            double imgKw = element.Width == 0 ? 16 : element.Width * k;
            double widthHeightRelation = element.Height == 0 ? imgKw : element.Height*k;

            if (isInTheCell)
            {
                Node parent = repo.DocumentBuilder.CurrentParagraph.ParentNode;
                if (parent is Cell)
                {
                    imgKw = ((Cell)parent).CellFormat.Width;
                    if (((Cell)parent).ParentRow.RowFormat.Height > 0)
                    {
                        widthHeightRelation = ((Cell)parent).ParentRow.RowFormat.Height;
                    }

                    // The cell's shading is captured, with transparent counted as none, and
                    // reapplied to the image paragraph at the end.
                    pKeyColor = ((Cell)parent).FirstParagraph.ParagraphFormat.Shading.BackgroundPatternColor;
                    if (pKeyColor == Color.Transparent)
                    {
                        pKeyColor = Color.Empty;
                    }
                }
            }

            repo.PutBookmark(element.Id);
            string path = element.AbsolutePath;

            if (System.IO.File.Exists(path))
            {
                // InsertImage places the file at its own size; the limits are applied afterwards
                // to the returned shape.
                var image = repo.DocumentBuilder.InsertImage(path);

                double imageWidth = imgKw;
                double imageHeight = widthHeightRelation;

                Aspose.Words.Drawing.ImageSize size = image.ImageData.ImageSize;
                bool sizeExceedsLimits =
                    (size.WidthPoints > imageWidth ||
                    size.HeightPoints > imageHeight);

                // Images are only shrunk, never enlarged: 200×100 points against 80×80 scales by
                // width with 0.4, giving 80×40.
                if (sizeExceedsLimits)
                {
                    // Scales by the side that is tighter against its limit, so both sides fit.
                    bool normalizeByWidth = size.WidthPoints*imageHeight > size.HeightPoints*imageWidth;
                    double coefficient = normalizeByWidth
                        ? imageWidth/size.WidthPoints
                        : imageHeight/size.HeightPoints;

                    image.Width = size.WidthPoints*coefficient;
                    image.Height = size.HeightPoints*coefficient;
                }

                // Adds two points of spacing above and below the image paragraph.
                repo.DocumentBuilder.CurrentParagraph.ParagraphFormat.SpaceBefore = 2;
                repo.DocumentBuilder.CurrentParagraph.ParagraphFormat.SpaceAfter = 2;

                image.HorizontalAlignment = Aspose.Words.Drawing.HorizontalAlignment.Center;
                image.VerticalAlignment = Aspose.Words.Drawing.VerticalAlignment.Center;
                image.AllowOverlap = false;
                image.ImageData.Borders.LineWidth = 0;

                if (!string.IsNullOrEmpty(_hyperlink))
                {
                    image.HRef = _hyperlink;
                }

                if (isInTheCell)
                {
                    repo.DocumentBuilder.CurrentParagraph.ParagraphFormat.Shading.BackgroundPatternColor = pKeyColor;
                    repo.DocumentBuilder.CurrentParagraph.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                }
            }
        }
    }
}
