/*
 * Loads an image file, sizes it to the element's width within the available width, limits its
 * height to twice that width, and returns the image itself in points. A missing file, a size of
 * zero or an exception yields null.
 */
using System;
using System.IO;
using Reports.NewDocumentReport.Elements.Specialized;
using Services.Logger;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public class ImageSrcWriter : ElementWriter<ImageSrc>
    {
        public override ReportPdfElement Get(ImageSrc element, Repo repo, float parentWidth)
        {
            try
            {
                if (parentWidth != 0)
                    parentWidth -= 2;

                var absPath = element.AbsolutePath;

                if (File.Exists(absPath))
                {
                    var image = iTextSharp.text.Image.GetInstance(absPath);

                    // A Width of 0 means fill the available width. Any other Width is capped at
                    // it.
                    var width = element.Width == 0 ? parentWidth : element.Width > parentWidth ? parentWidth : element.Width;

                    float scale = width / image.Width;
                    var height = image.Height * scale;

                    var maxHeight = 2 * parentWidth;
                    // Tall images shrink on both axes. For example, width 100 and a 50x400 image
                    // give height 800 against a 200 limit, so delta is 4, leaving 25 by 200.
                    if (height > maxHeight)
                    {
                        var delta = height/ maxHeight; 
                        height = maxHeight;
                        width /= delta;
                    }

                    var pointsWidth = repo.PixelsToPoints(width);
                    var pointsHeight = repo.PixelsToPoints(height);

                    // With a zero parent width, the width becomes 0 and the result is null.
                    if (pointsWidth == 0 || pointsHeight == 0)
                        return null;
                    
                    image.ScaleToFit(pointsWidth, pointsHeight);
                    image.Alignment = Element.ALIGN_CENTER;

                    return new ReportPdfElement(image, "", pointsWidth, pointsHeight);
                }

                return null;
            }
            catch (Exception ex)
            {
                ServiceLog.Error(ex);
                return null;
            }
        }
    }
}
