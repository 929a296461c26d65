/*
 * Renders an in-memory image into a single borderless cell of a one-row table that is kept
 * together. The image is converted to PNG for the PDF library and scaled to fit the element's
 * size, capped by the available width. Both widths reported are the scaled image width plus 3.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Reports.NewDocumentReport.Elements.Specialized;
using Services.Logger;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class ImageWriter : ElementWriter<Reports.NewDocumentReport.Elements.Specialized.Image>
    {
        public override ReportPdfElement Get(Reports.NewDocumentReport.Elements.Specialized.Image element, Repo repo, float parentWidth)
        {
            try
            {
                if (parentWidth != 0)
                    parentWidth -= 2;

                var table = repo.CreatePdfTable(1);
                table.KeepTogether = true;
                var cell = new PdfPCell() { Border = iTextSharp.text.Rectangle.NO_BORDER };
                cell.VerticalAlignment = Element.ALIGN_CENTER;
                // Starts at 3, so if there is no source the element still reports width 3 with an
                // empty cell.
                var imgWidth = (float)3;
                if (element.Source != null)
                {
                    var itextImg = global::iTextSharp.text.Image.GetInstance(ToPng(element.Source));
                    if (itextImg != null)
                    {
                        // The fit box caps each dimension at the available width. For example,
                        // width 98 with a 150x50 image gives a 98 by 50 box.
                        itextImg.ScaleToFit(
                            parentWidth > element.Width ? element.Width : parentWidth,
                            parentWidth > element.Height ? element.Height : parentWidth);
                        cell.AddElement(itextImg);
                        if (element.BackgroundColor != Color.Transparent)
                            cell.BackgroundColor = new BaseColor(element.BackgroundColor);
                        imgWidth += itextImg.ScaledWidth;
                    }
                }
                table.AddCell(cell);
               
                // The same value serves as both the width and the composite width.
                return new ReportPdfElement(table, "", imgWidth, imgWidth);
            }
            catch (Exception ex)
            {
                if (element != null) ServiceLog.Error("Pdf report: parsing element {0} failed", element.GetType().Name);
                ServiceLog.Error(ex);
                // A failure gives an empty phrase instead of a table, unlike most of the other
                // writers.
                return new ReportPdfElement(new Phrase(""), "");
            }
        }

        /// <summary>
        /// The image as PNG, which the PDF library reads on its own.
        /// </summary>
        private static byte[] ToPng(System.Drawing.Image image)
        {
            // The stream is disposed once its bytes are copied out.
            using (var stream = new System.IO.MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
