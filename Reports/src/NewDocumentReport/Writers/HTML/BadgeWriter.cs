/*
 * Renders a badge as an HTML span with the fixed "badge" class, placing the element's Content
 * inside it directly rather than rendering it through the repo.
 */
namespace Reports.NewDocumentReport.Writers.HTML
{
    using System.Xml.Linq;

    using Reports.NewDocumentReport.Elements;

    public class BadgeWriter : ElementWriter<Badge>
    {
        public override XElement Get(Badge element, Repo repo)
        {
            return new XElement(
                "span",
                new XAttribute("class", "badge"),
                element.Content);
        }
    }
}
