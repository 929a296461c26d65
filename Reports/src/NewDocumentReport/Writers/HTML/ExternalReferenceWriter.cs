/*
 * Renders an external reference as an anchor whose title is the alt text or empty, with its
 * content rendered through the repo.
 */
namespace Reports.NewDocumentReport.Writers.HTML
{
    using System.Xml.Linq;

    using Reports.NewDocumentReport.Elements;
    using Reports.NewDocumentReport.Structure;

    public class ExternalReferenceWriter : ElementWriter<ExternalReference>
    {
        public override XElement Get(ExternalReference element, Repo repo)
        {
            // Only file links on pages after the first in a split report are moved up one folder,
            // e.g. Url "a.txt" at PageIndex 1 becomes "..\a.txt".
            var needToChangeRelativePath = PageRepo.Instance.IsSplitted && element.PageIndex > 0 && element.IsFileLink;

            var url = needToChangeRelativePath ? string.Format("..\\{0}", element.Url) : element.Url;

            return new XElement(
                "a",
                new XAttribute("href", url),
                new XAttribute("title", element.AltText ?? string.Empty),
                repo.Get(element.Content));
        }
    }
}
