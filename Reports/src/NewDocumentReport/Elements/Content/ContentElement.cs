/*
 * Base for elements that wrap another element and add their own properties; Content holds the
 * wrapped element, and related fields are taken from it.
 */
using System.Collections.Generic;
using System.Linq;
using Data.Fields;

namespace Reports.NewDocumentReport.Elements.Content
{
    public abstract class ContentElement : IContentElement
    {

        object IElement.Content
        {
            get { return Content; }
        }
        public string AltText { get; set; }

        protected ContentElement(IElement content)
        {
            Content = content;
        }

        public string Id
        {
            get; set;
        }

        public int PageIndex { get; set; }
        public string PageName { get; set; }
        public int Tabbing { get; set; }
        /// <summary>
        /// Each read returns a new empty set; the wrapped element's fields come through
        /// GetAllRelatedFields, which is empty when Content is null.
        /// </summary>
        public HashSet<IField> RelatedFields { get { return new HashSet<IField>(); } }
        public IEnumerable<IField> GetAllRelatedFields()
        {
            return Content != null ? Content.GetAllRelatedFields() : Enumerable.Empty<IField>();
        }

        #region Implementation of IElement<IElement>
        public IElement Content
        {
            get; set;
        }
        #endregion
    }
}
