using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Data.Fields;

namespace Reports.NewDocumentReport.Elements.Collections
{
    /// <summary>
    /// An element made of other elements (stacks, grids, rows, tables, pair lists), kept in the
    /// order they were added; a null item stands for nothing and is not kept. RelatedFields is the
    /// element's own live set; GetAllRelatedFields adds those of every item.
    /// </summary>
    public abstract class CollectionElement<T> : IElement, IEnumerable<T>, IDisposable where T : IElement
    {
        private readonly List<T> _items = new List<T>();

        private readonly HashSet<IField> _relatedFields = new HashSet<IField>();

        public object Content
        {
            get { return this; }
        }

        public string Id { get; set; }

        public int PageIndex { get; set; }

        public string PageName { get; set; }

        public int Tabbing { get; set; }

        public HashSet<IField> RelatedFields
        {
            get { return _relatedFields; }
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public IEnumerable<IField> GetAllRelatedFields()
        {
            return _relatedFields.Concat(_items.SelectMany(i => i.GetAllRelatedFields()));
        }

        public void Add(T item)
        {
            if (item != null)
                _items.Add(item);
        }

        public void AddRange(IEnumerable<T> items)
        {
            _items.AddRange(items.Where(i => i != null));
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Disposes the items that hold resources and forgets all items.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (var disposable in _items.OfType<IDisposable>())
            {
                disposable.Dispose();
            }
            _items.Clear();
        }
    }
}
