/*
 * Renders an internal reference as a link: a plain in-page #anchor, or, in split output where the
 * target has a page name, a script link that opens that page's file at the anchor in a named
 * window.
 */
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Structure;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class InternalReferenceWriter : ElementWriter<InternalReference>
    {
        public override XElement Get(InternalReference element, Repo repo)
        {
            var target = "#" + element.Target;
            if (PageRepo.Instance.IsSplitted)
            {
                var referencedPageName = PageRepo.Instance.GetPageName(element.Target);
                // An empty page name falls through to the plain in-page anchor below.
                if (referencedPageName != "")
                {
                    var pageNameRegex = new Regex(@"[\)\,\(_\s]");
                    // Uses the same character stripping HtmlWriter applies to window.name, so the
                    // link reuses the window already showing that page.
                    var windowName = pageNameRegex.Replace(referencedPageName, "");
                    var anotherPage = element.PageIndex > 0;
                    // For target T on a page named Summary, a link on page 2 becomes
                    // ../pages/Summary.html#T and one on page 0 becomes pages/Summary.html#T.
                    target = string.Format("{0}{1}{2}.html{3}", anotherPage ? @"../" : "", PageRepo.Instance.IsSplitted ? "pages/" : "", referencedPageName, target);
                    return new XElement("a",
                         new XAttribute("href", "javascript: void(0)"),
                         new XAttribute("onclick", "window.open('" + target + @"', '" + windowName + @"').focus(); return false;"),
                         new XAttribute("title", element.AltText ?? ""),
                         new XAttribute("style", "text-decoration: none"),
                         repo.Get(element.Content));
                }
            }

            return new XElement("a",
                          new XAttribute("href", target),
                          new XAttribute("title", element.AltText ?? ""),
                          new XAttribute("style", "text-decoration: none"),
                          repo.Get(element.Content));
        }
    }
}
