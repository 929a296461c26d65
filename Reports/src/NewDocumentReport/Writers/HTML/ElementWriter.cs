/*
 * Base for the typed HTML writers: subclasses implement the typed Get, and the untyped Get casts
 * to T and forwards to it.
 */
using System.Xml.Linq;

using Reports.NewDocumentReport.Elements;

namespace Reports.NewDocumentReport.Writers.HTML
{
    public abstract class ElementWriter<T> : IElementWriter where T : IElement
    {
        public abstract XElement Get(T element, Repo repo);

        public XElement Get(IElement element, Repo repo)
        {
            // An element that is not a T throws InvalidCastException here.
            return this.Get((T)element, repo);
        }

        public virtual System.Type TargetType
        {
            get
            {
                return typeof(T);
            }
        }
    }
}
