/*
 * Base for typed element writers: the non-generic Write casts the element to T and forwards it to
 * the typed overload, so an element of another type throws, and TargetType reports T.
 */
using Reports.NewDocumentReport.Elements;

namespace Reports.NewDocumentReport.Writers.DOC
{
    public abstract class ElementWriter<T> : IElementWriter where T:IElement
    {
        public abstract void Write(T element, Repo repo);

        public void Write(IElement element, Repo repo)
        {
            Write((T)element, repo);
        }

        public System.Type TargetType
        {
            get { return typeof(T); }
        }

        public bool IsNested { get; set; }
    }
}
