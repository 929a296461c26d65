/*
 * Adapts a typed writer to the untyped IElementWriter. The untyped Get returns null once the
 * report is canceled, and otherwise casts the element to T and calls the typed Get. TargetType
 * exposes T.
 */
using Reports.NewDocumentReport.Elements;

namespace Reports.NewDocumentReport.Writers.PDF
{
    public abstract class ElementWriter<T> : IElementWriter where T : IElement
    {
        public abstract ReportPdfElement Get(T element, Repo repo, float parentWidth);

        public ReportPdfElement Get(Elements.IElement element, Repo repo, float parentWidth)
        {
            //isnt pdf element, could have been canceled
            if ( repo.Report.Canceled )
            {
                return null;
            }
            else
            {
                // An element that is not a T makes this cast throw.
                return Get((T)element,repo,parentWidth);
            }
        }

        public System.Type TargetType
        {
            get { return typeof(T); }
        }
    }
}
