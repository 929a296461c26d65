/*
 * Renders a Small element as an HTML small element that holds its content as text.
 */
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class SmallWriter : ElementWriter<Small>
    {
        public override XElement Get(Small element, Repo repo)
        {
            return new XElement("small", element.Content);
        }
    }
}
