using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Utils.Collections;

namespace Data.Files
{
    /// <summary>
    /// The children of a node: a node added here gets the owner as its parent, and changes are
    /// passed up to the owner's file system.
    /// </summary>
    public class NodeCollection : ObservableList<Node>
    {
        public NodeCollection(Node owner)
        {
            Owner = owner;
        }

        public Node Owner { get; private set; }

        /// <summary>
        /// A removed node leaves its parent once the change is passed up, so the file system's
        /// listeners still find the file system it was in.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Node node in e.NewItems)
                {
                    node.Parent = Owner;
                }
            }

            base.OnCollectionChanged(e);

            if (Owner != null)
                Owner.OnChildrenChanged(Owner, e);

            if (e.OldItems != null)
            {
                foreach (Node node in e.OldItems)
                {
                    if (node.Parent == Owner && !Contains(node))
                        node.Parent = null;
                }
            }
        }

        /// <summary>
        /// Every node in the collection, each followed by the nodes below it.
        /// </summary>
        public IEnumerable<Node> GetAllNodes()
        {
            foreach (var node in this.ToList())
            {
                yield return node;
                foreach (var child in node.Children.GetAllNodes())
                    yield return child;
            }
        }

        /// <summary>
        /// The nodes of GetAllNodes that have all the flags of type.
        /// </summary>
        public IEnumerable<Node> GetAllNodes(NodeType type)
        {
            return GetAllNodes().Where(n => (n.Type & type) == type);
        }
    }
}
