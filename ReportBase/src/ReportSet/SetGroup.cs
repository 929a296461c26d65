using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ReportBase.ReportSet
{
    /// <summary>
    /// A group of items of type T. The items may be given as any sequence of T's (e.g. a
    /// List&lt;Model&gt; of SMS for SetGroup&lt;SMS&gt;), since groups are also made by reflection;
    /// they are read when the group is enumerated. Total defaults to the number of items.
    /// </summary>
    public class SetGroup<T> : ISetGroup<T>
    {
        private readonly IEnumerable<T> _items;

        private readonly IEnumerable<T> _originalItems;

        public SetGroup(IEnumerable items)
            : this(null, items, -1, 0)
        {
        }

        public SetGroup(string name, IEnumerable items, int total)
            : this(name, items, total, 0)
        {
        }

        /// <summary>
        /// A group of some of the original items, e.g. sorted or filtered; Total counts the
        /// original items.
        /// </summary>
        public SetGroup(string name, IEnumerable items, IEnumerable originalItems)
            : this(name, items, originalItems.Cast<T>().Count(), 0)
        {
            _originalItems = originalItems.Cast<T>();
        }

        public SetGroup(string name, IEnumerable items, int total, int totalDeleted)
        {
            Name = name;
            _items = items.Cast<T>();
            _originalItems = _items;
            Total = total < 0 ? _items.Count() : total;
            TotalDeleted = totalDeleted;
            Active = true;
        }

        public string Name { get; set; }

        public virtual Type Type
        {
            get { return typeof(T); }
        }

        public bool Active { get; set; }

        public int Count
        {
            get { return _items.Count(); }
        }

        public int Total { get; private set; }

        public int TotalDeleted { get; private set; }

        public IEnumerable Items
        {
            get { return _items; }
        }

        /// <summary>
        /// The items the group was made from, before any were left out.
        /// </summary>
        public IEnumerable<T> OriginalItems
        {
            get { return _originalItems; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
