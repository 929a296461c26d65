/*
 * Renders a TruncatedCollection as its Content sent through Repo; the cast selects the
 * single-element Get overload.
 */
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class TruncatedCollectionWriter : ElementWriter<TruncatedCollection>
    {
        public override XElement Get(TruncatedCollection element, Repo repo)
        {
            return repo.Get((IElement)element.Content);
        }
    }
}
