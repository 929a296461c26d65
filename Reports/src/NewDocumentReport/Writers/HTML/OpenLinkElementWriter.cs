/*
 * Renders a link that opens another report file at an anchor in a named window, through a script
 * handler instead of a plain href.
 */
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements.Content;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class OpenLinkElementWriter : ElementWriter<OpenLinkElement>
    {        
        public override XElement Get(OpenLinkElement element, Repo repo)
        {
            var fileName = element.FileName ?? "";
            // The window name is the file name without .html, stripped by the pattern HtmlWriter
            // applies to window.name; page3.html with target abc opens page3.html#abc in window
            // page3.
            var windowName = string.IsNullOrEmpty(fileName) ? "" : fileName.Replace(".html", "");

            var regex = new Regex(@"[\)\,\(_\s]");
            windowName = regex.Replace(windowName, "");

            return new XElement("a",
                new XAttribute("href", "javascript: void(0)"),
                new XAttribute("onclick", "window.open('" + string.Format("{0}#{1}", fileName, element.Target) + @"', '" + windowName + @"').focus(); return false;"),                
                new XAttribute("title", element.AltText ?? ""),
                new XAttribute("style", "text-decoration: none"),
                repo.Get(element.Content));
        }
    }
}
