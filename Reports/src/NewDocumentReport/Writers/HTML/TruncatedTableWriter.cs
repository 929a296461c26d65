/*
 * Renders a TruncatedTable as its Content sent through Repo; the cast selects the single-element
 * Get overload.
 */
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class TruncatedTableWriter : ElementWriter<TruncatedTable>
    {
        public override XElement Get(TruncatedTable element, Repo repo)
        {
            return repo.Get((IElement)element.Content);
        }
    }
}
