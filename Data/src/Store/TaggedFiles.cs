using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Data.Files;

namespace Data.Store
{
    /// <summary>
    /// The store's tags, each with the nodes that carry it. A tag appears with its first node and
    /// goes with its last one.
    /// </summary>
    public class TaggedFiles : ITaggedFiles
    {
        private readonly List<Tag> _tags = new List<Tag>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// The tag with this name; null when no node carries it.
        /// </summary>
        public ITag this[string tag]
        {
            get
            {
                lock (_tags)
                {
                    return _tags.FirstOrDefault(t => t.Name == tag);
                }
            }
        }

        public void Tag(Node node, string tagName)
        {
            Tag tag;
            bool added = false;
            lock (_tags)
            {
                tag = _tags.FirstOrDefault(t => t.Name == tagName);
                if (tag == null)
                {
                    tag = new Tag(tagName);
                    _tags.Add(tag);
                    added = true;
                }
            }

            tag.Add(node);
            if (added)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, tag));
        }

        public void UnTag(Node node, string tagName)
        {
            Tag tag;
            lock (_tags)
            {
                tag = _tags.FirstOrDefault(t => t.Name == tagName);
            }
            if (tag == null)
                return;

            tag.Remove(node);
            if (tag.Count > 0)
                return;

            int index;
            lock (_tags)
            {
                index = _tags.IndexOf(tag);
                if (index >= 0)
                    _tags.RemoveAt(index);
            }
            if (index >= 0)
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, tag, index));
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var handler = CollectionChanged;
            if (handler != null)
                handler(this, e);
        }

        public IEnumerator<ITag> GetEnumerator()
        {
            lock (_tags)
            {
                return _tags.Cast<ITag>().ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
