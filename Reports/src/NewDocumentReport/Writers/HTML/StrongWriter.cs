/*
 * Renders a Strong element as the span that StringWriter produces, wrapped in a strong element, so
 * color, size, underline and id handling are shared.
 */
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements.Strings;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class StrongWriter : ElementWriter<Strong>
    {
        public override XElement Get(Strong element, Repo repo)
        {
            var span = new StringWriter().Get(element, repo);
            return new XElement("strong", span);
        }
    }
}
