/*
 * Writes an HTML element after its bookmark as up to three parts: body HTML, a centred logo image
 * and footer HTML. Each part is skipped when empty and followed by a paragraph break. The logo
 * keeps its size when its Bitmap width is below the text width (page width minus left and right
 * margins at write time). Otherwise it is scaled to that width with its aspect ratio kept, so 400
 * available and 800×300 gives 400×150. Finally the repo's font family is set to Arial.
 */
using System.Drawing;
using Aspose.Words.Drawing;
using Reports.NewDocumentReport.Elements.Specialized;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public class HtmlElementWriter : ElementWriter<HtmlElement>
    {
        public override void Write(HtmlElement element, Repo repo)
        {
            repo.PutBookmark(element.Id);

            if (element.Body != null && !string.IsNullOrEmpty(element.Body.Html))
            {
                repo.DocumentBuilder.InsertHtml(element.Body.Html);
                repo.DocumentBuilder.Writeln("");
            }
            if (!string.IsNullOrEmpty(element.LogoPath))
            {
                var image = new Bitmap(element.LogoPath);

                double availableWidth = repo.DocumentBuilder.PageSetup.PageWidth - repo.DocumentBuilder.PageSetup.LeftMargin - repo.DocumentBuilder.PageSetup.RightMargin;
                Shape logoShape;
                if (image.Width < availableWidth)
                {
                    logoShape = repo.DocumentBuilder.InsertImage(image);
                }
                else
                {
                    double coefficient = availableWidth / image.Width;
                    logoShape = repo.DocumentBuilder.InsertImage(image, availableWidth, image.Height*coefficient);
                }

                logoShape.HorizontalAlignment = HorizontalAlignment.Center;
                logoShape.VerticalAlignment = VerticalAlignment.Center;
                logoShape.AllowOverlap = false;

                repo.DocumentBuilder.Writeln("");
            }
            if (element.Footer != null && !string.IsNullOrEmpty(element.Footer.Html))
            {
                repo.DocumentBuilder.InsertHtml(element.Footer.Html);
                repo.DocumentBuilder.Writeln("");
            }

            repo.SetFontFamily("Arial");
        }

    }
}
