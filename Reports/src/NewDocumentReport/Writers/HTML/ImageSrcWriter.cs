/*
 * Renders an image element as an img tag, adjusting the source path for split pages and choosing
 * fixed or stretched sizing.
 */
using System;
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Structure;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class ImageSrcWriter : ElementWriter<ImageSrc>
    {
        public override XElement Get(ImageSrc element, Repo repo)
        {
            // Split pages after the first are written to the pages subfolder, so their image paths
            // step up one folder; a.png becomes ..\a.png.
            var anotherPage = PageRepo.Instance.IsSplitted && element.PageIndex > 0;
            var path = anotherPage ? String.Format(@"..\{0}", element.Path ?? "")
                       : element.Path ?? "";


            // A positive width fixes the size, with height set only when positive; otherwise the
            // image fills its container up to 225 pixels high.
            if (element.Width > 0)
            {
                return new XElement("img",
                                    new XAttribute("src", path),
                                    element.Height > 0 ? new XAttribute("height", element.Height) : null,
                                    new XAttribute("width", element.Width),
                                    new XAttribute("align", "middle")
                    );
            }
            return new XElement("img",
                                new XAttribute("src", path),
                                new XAttribute("style", "width:100%; height=100%; max-height:225px;"));
        }
    }
}
