/*
 * Report element that groups an HTML body and footer with a logo path and a resource path; the
 * constructor only stores the four values as given.
 */
using Data.Fields;
using Helpers.Types;

namespace Reports.NewDocumentReport.Elements.Specialized
{
    public class HtmlElement : Element<HtmlData>
    {
        public HtmlElement(HtmlData body, HtmlData footer, string logoPath, string resourcePath)
        {
            Body = body;
            Footer = footer;
            LogoPath = logoPath;
            ResourcePath = resourcePath;
        }

        public HtmlData Body { get; set; }
        public HtmlData Footer { get; set; }
        public string LogoPath { get; set; }
        public string ResourcePath { get; set; }
    }
}
