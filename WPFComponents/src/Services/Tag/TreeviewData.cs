using System;
using System.Collections.Generic;
using WPFComponents.WPFTreeView;

namespace WPFComponents.Services.Tag
{
    /// <summary>
    /// A tree for the tree view: its root, the items it holds by id, and what opening a tree node
    /// does.
    /// </summary>
    public class TreeviewData<T> : ITreeviewData where T : class
    {
        private readonly IDictionary<Guid, T> _items;

        public TreeviewData(ITreeviewNode root, IDictionary<Guid, T> items, Action<object> openTreeviewItem)
        {
            if (root == null)
            {
                throw new ArgumentNullException("root");
            }
            Root = root;
            _items = items ?? new Dictionary<Guid, T>();
            OpenTreeviewItem = openTreeviewItem ?? (o => { });
        }

        public ITreeviewNode Root { get; private set; }

        public Action<object> OpenTreeviewItem { get; private set; }

        /// <summary>
        /// The item with this id; null when the tree has none.
        /// </summary>
        public object GetItem(Guid guid)
        {
            T item;
            return _items.TryGetValue(guid, out item) ? item : null;
        }
    }
}
