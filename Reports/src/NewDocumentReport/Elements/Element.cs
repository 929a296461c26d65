/*
 * Generic base for report elements that hold a typed Content, page placement, and one set of
 * related fields per instance.
 */
using System.Collections.Generic;
using Data.Fields;

namespace Reports.NewDocumentReport.Elements
{
    public abstract class Element<T> : IElement<T>
    {
        protected Element()
        {
        }
		public string HorizontalAlignment
		{
			get;
			set;
		}
        public string Id {
            get;
            set;
        }

        /// <summary>
        /// The non-generic interface sees Content as object, so a value-type T is boxed here.
        /// </summary>
        object IElement.Content
        {
            get { return Content; }
        }

        public int PageIndex { get; set; }

        public string PageName { get; set; }
        public int Tabbing { get; set; }
        public HashSet<IField> RelatedFields { get { return _relatedFields; } }

        private readonly HashSet<IField> _relatedFields = new HashSet<IField>();

        /// <summary>
        /// The set is iterated lazily, so fields added after the call but before enumeration starts
        /// are included.
        /// </summary>
        public IEnumerable<IField> GetAllRelatedFields()
        {
            foreach (var field in _relatedFields)
            {
                yield return field;
            }
            
        }
        #region Implementation of IElement<T>
        public T Content
        {
            get;
            set;
        }
        #endregion
    }
}
