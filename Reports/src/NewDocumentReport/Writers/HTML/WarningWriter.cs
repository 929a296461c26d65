/*
 * Renders a Warning as a div with class "warning" around its content rendered through Repo; null
 * content leaves the div empty.
 */
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements.Specialized;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class WarningWriter : ElementWriter<Warning>
    {
        public override XElement Get(Warning element, Repo repo)
        {
            return new XElement("div", new XAttribute("class", "warning"), repo.Get(element.Content));
        }
    }
}
