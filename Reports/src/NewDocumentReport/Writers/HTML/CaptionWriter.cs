/*
 * Renders a caption as an h2 when its size is Big and an h3 otherwise, with a "caption" class, its
 * id or an empty id, and content rendered through the repo.
 */
namespace Reports.NewDocumentReport.Writers.HTML
{
    using System.Xml.Linq;

    using Reports.NewDocumentReport.Elements.Specialized;

    public class CaptionWriter : ElementWriter<Caption>
    {
        public override XElement Get(Caption element, Repo repo)
        {
            var tag = element.Size == Caption.CaptionSize.Big ? "h2" : "h3";

            return new XElement(
                tag,
                new XAttribute("class", "caption"),
                new XAttribute("id", element.Id ?? string.Empty),
                repo.Get(element.Content));
        }
    }
}
