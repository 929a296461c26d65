/*
 * Writes an HTML string element with the StringWriter instance that repo.Get returns, the same
 * writer used for plain string elements.
 */
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Elements.Strings.WordSimpleElements;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public class HtmlStringElementWriter : ElementWriter<HtmlStringElement>
    {
        public override void Write(HtmlStringElement element, Repo repo)
        {
            repo.Get(typeof (StringWriter)).Write(element, repo);
        }
    }
}
