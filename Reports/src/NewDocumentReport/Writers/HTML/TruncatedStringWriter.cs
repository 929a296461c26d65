/*
 * Renders a TruncatedStringElement as its Content, using whichever writer Repo has for that
 * content's type.
 */
using System.Xml.Linq;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Strings;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public class TruncatedStringWriter : ElementWriter<TruncatedStringElement>
    {
        public override XElement Get(TruncatedStringElement element, Repo repo)
        {
            return repo.Get(element.Content);
        }
    }
}
