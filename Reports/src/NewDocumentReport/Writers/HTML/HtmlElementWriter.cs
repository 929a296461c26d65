/*
 * Renders an HTML element as a centred div. Its children come lazily from an iterator: first the
 * body content, then an image for the resource file, then the footer content. The existing guard
 * covers the case where none of these is set.
 */
namespace Reports.NewDocumentReport.Writers.HTML
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml.Linq;

    using Reports.NewDocumentReport.Elements;
    using Reports.NewDocumentReport.Elements.Content;
    using Reports.NewDocumentReport.Elements.Specialized;

    class HtmlElementWriter : ElementWriter<HtmlElement>
    {
        public override XElement Get(HtmlElement element, Repo repo)
        {
            // With no body, logo, image or footer, a single line break stands in for the whole block.
            if (element.Body == null && string.IsNullOrEmpty(element.LogoPath) && string.IsNullOrEmpty(element.ResourcePath) && element.Footer == null)
            {
                return new XElement("br");
            }

            // XElement enumerates the iterator as it is constructed, so the resource file check
            // runs at this point.
            return new XElement(
                    "div",
                    new XAttribute("style", "margin:40px;text-align:center"),
                    this.GetInnerElements(element, repo));
        }

        private IEnumerable<XElement> GetInnerElements(HtmlElement element, Repo repo)
        {
           

            if (element.Body != null)
            {
                yield return new XElement("div", element.Body.BodyContent);
            }

            // The image is added only if the file exists on disk when rendering. Its src is
            // rebuilt from the containing folder's name plus the file name, so C:\out\images\a.png
            // becomes images\a.png.
            if (!string.IsNullOrEmpty(element.ResourcePath) && File.Exists(element.ResourcePath))
            {
                FileInfo fi = new FileInfo(element.ResourcePath);

                string relativePath = Path.Combine(fi.Directory.Name, fi.Name);

                yield return new XElement(
                    "img",
                    new XAttribute("style", "max-width:700px;margin:10px;"),
                    new XAttribute("src", relativePath));
            }

            if (element.Footer != null)
            {
                yield return new XElement("div", element.Footer.BodyContent);
            }
        }

      
    }
}
