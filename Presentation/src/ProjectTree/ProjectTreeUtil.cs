/*
 * Keeps WinForms project-tree child nodes in step with a source collection. Generate builds one
 * node of a given type for each item that passes an add filter and attaches the nodes to an owner
 * node. Remove drops the first child matching each old item, and CollectionChangeEventHandler
 * calls these from a collection's CollectionChanged event. RelocateNode moves a node to its sorted
 * place among its siblings, using the list binary search and ProjectNodeLogicalComparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Forms;
using Presentation.Workspace;

namespace Presentation.ProjectTree
{
    /// <summary>
    /// The add filter decides whether an item gets a node; the remove filter decides whether a
    /// given node stands for a given item.
    /// </summary>
    internal delegate bool TreeAddFilterDelegate<TItem>(TItem item);
    internal delegate bool TreeRemoveFilterDelegate<TNode, TItem>(TNode node, TItem item) where TNode : ProjectNode;

    static class ProjectTreeUtil
    {
        /// <summary>
        /// One shared comparer instance used by RelocateNode; it holds no state.
        /// </summary>
        static ProjectNodeLogicalComparer _comparer = new ProjectNodeLogicalComparer();

        public static ProjectNode[] ToArray(this TreeNodeCollection treeNodeCollection)
        {
            // Every child must be a ProjectNode, or the cast throws.
            ProjectNode[] nodes = new ProjectNode[treeNodeCollection.Count];
            for (int nodeNum = 0; nodeNum < treeNodeCollection.Count; nodeNum++)
                nodes[nodeNum] = (ProjectNode)treeNodeCollection[nodeNum];
            return nodes;
        }

        public static void Generate<TNode, TItem>(ProjectNode owner, IEnumerable items, TreeAddFilterDelegate<TItem> addFilter) where TNode : ProjectNode
        {
            Generate<TNode, TItem>(owner, items, addFilter, -1);
        }

        public static void Generate<TNode, TItem>(ProjectNode owner, IEnumerable items, TreeAddFilterDelegate<TItem> addFilter, int index) where TNode : ProjectNode
        {

            List<TNode> nodes = new List<TNode>();

            // Each node type needs a constructor taking the item alone, or CreateInstance throws.
            // The built nodes are attached to the owner at the given index, or at the end.
            foreach (TItem item in items)
                if (addFilter(item))
                    nodes.Add((TNode)Activator.CreateInstance(typeof(TNode), item));

            // A negative or out-of-range index appends. Otherwise the nodes are inserted one after
            // another, so index 2 with three nodes fills positions 2, 3 and 4 in item order.
            if (index < 0 || index > owner.Nodes.Count)
                owner.Nodes.AddRange(nodes.ToArray());
            else
                foreach (TNode node in nodes)
                    owner.Nodes.Insert(index++, node);
        }

        public static void Remove<TNode, TItem>(ProjectNode owner, IEnumerable items, TreeRemoveFilterDelegate<TNode, TItem> removeFilter) where TNode : ProjectNode
        {
            // Only the first matching child is removed for each item, and the break leaves the
            // inner loop right after the collection changes. The foreach casts every child to
            // TNode, so all children of owner must be of that type.
            foreach (TItem item in items)
                foreach (TNode node in owner.Nodes)
                    if (removeFilter(node, item))
                    {
                        owner.Nodes.Remove(node);
                        break;
                    }
        }

        public static void Clear(ProjectNode owner)
        {
            owner.Nodes.Clear();
        }

        public static void RelocateNode(ProjectNode node)
        {
            // The parent is read before the removal below, which detaches the node; a node with no
            // parent is left where it is.
            TreeNode parentNode = node.Parent;
            if (parentNode == null)
                return;

            TreeNodeCollection treeNodeCollection = parentNode.Nodes;

            if (WorkspaceManager.InvokeRequired)
            {
                // When WorkspaceManager reports InvokeRequired, the whole method is handed to
                // SafeThreadCall with the same node, and this call does nothing more itself.
                WorkspaceManager.SafeThreadCall<ProjectNode>(RelocateNode, node);
                return;
            }

            // The node is taken out first so the search sees only its siblings, not the node
            // itself. The siblings must already be in comparer order, and the returned index is
            // where the node is put back.
            treeNodeCollection.Remove(node);

            int index = treeNodeCollection.BinarySearch(node, _comparer);
            treeNodeCollection.Insert(index, node);
        }

        /// <summary>
        /// Turns a collection's change events into node changes under Owner. Register and
        /// Unregister should be called with the same collection, since each call adds or removes
        /// one handler.
        /// </summary>
        public class CollectionChangeEventHandler<TNode, TItem> where TNode : ProjectNode
        {
            private ProjectNode Owner { get; set; }
            private bool ExpandOnAdd { get; set; }
            private TreeAddFilterDelegate<TItem> AddFilter { get; set; }
            private TreeRemoveFilterDelegate<TNode, TItem> RemoveFilter { get; set; }

            public CollectionChangeEventHandler(ProjectNode owner, TreeAddFilterDelegate<TItem> addFilter, TreeRemoveFilterDelegate<TNode, TItem> removeFilter)
                : this(owner, addFilter, removeFilter, false)
            {
            }

            public CollectionChangeEventHandler(ProjectNode owner, TreeAddFilterDelegate<TItem> addFilter, TreeRemoveFilterDelegate<TNode, TItem> removeFilter, bool expandOnAdd)
            {
                this.Owner = owner;
                this.AddFilter = addFilter;
                this.RemoveFilter = removeFilter;
                this.ExpandOnAdd = expandOnAdd;
            }

            public void Register(INotifyCollectionChanged collection)
            {
                collection.CollectionChanged += OnCollectionChange;
            }

            public void Unregister(INotifyCollectionChanged collection)
            {
                collection.CollectionChanged -= OnCollectionChange;
            }

            private void OnCollectionChange(object sender, NotifyCollectionChangedEventArgs e)
            {
                // Added items are always appended at the end, whatever e.NewStartingIndex says,
                // and the owner is expanded afterwards only if ExpandOnAdd was set.
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    ProjectTreeUtil.Generate<TNode, TItem>(Owner, e.NewItems, AddFilter);

                    if (this.ExpandOnAdd)
                    {
                        Owner.Expand();
                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove)
                {
                    ProjectTreeUtil.Remove<TNode, TItem>(Owner, e.OldItems, RemoveFilter);
                }
                else if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    //Reset is used only for clear
                    ProjectTreeUtil.Clear(Owner);

                    // After clearing, nodes are rebuilt from the sender's current contents when
                    // the sender is enumerable; otherwise the owner stays empty.
                    IEnumerable fromSender = sender as IEnumerable;
                    if (fromSender != null)
                        ProjectTreeUtil.Generate<TNode, TItem>(Owner, fromSender, AddFilter);
                }
                else if (e.Action == NotifyCollectionChangedAction.Replace)
                {
                    // Old nodes are removed first, then new ones are inserted at
                    // e.NewStartingIndex, or appended if it is -1 or past the end. Move and any
                    // other action change nothing.
                    ProjectTreeUtil.Remove<TNode, TItem>(Owner, e.OldItems, RemoveFilter);
                    // The new items are built as TNode.
                    ProjectTreeUtil.Generate<TNode, TItem>(Owner, e.NewItems, AddFilter, e.NewStartingIndex);
                }
            }
        }
    }

    /// <summary>
    /// Orders project nodes for RelocateNode. Null sorts before non-null, and directories come
    /// before non-directories when both are file-system nodes. Otherwise nodes are compared with
    /// StrCmpLogicalW on their text, the Windows shell comparison that treats digit runs as
    /// numbers, so "file2" comes before "file10".
    /// </summary>
    class ProjectNodeLogicalComparer : IComparer<ProjectNode>
    {
        [System.Runtime.InteropServices.DllImport("shlwapi.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string x, string y);

        public int Compare(ProjectNode x, ProjectNode y)
        {
            return LogicalCompare(x, y);
        }

        public static int LogicalCompare(ProjectNode x, ProjectNode y)
        {
            if (ReferenceEquals(x, y))
                return 0;

            if (ReferenceEquals(x, null))
                return -1;

            if (ReferenceEquals(y, null))
                return 1;

            ProjectFileSystemNode psnx = x as ProjectFileSystemNode;
            ProjectFileSystemNode psny = y as ProjectFileSystemNode;

            if (psnx != null && psny != null)
            {
                if (psnx.Node.Type == Data.Files.NodeType.Directory && psny.Node.Type != Data.Files.NodeType.Directory)
                    return -1;

                if (psnx.Node.Type != Data.Files.NodeType.Directory && psny.Node.Type == Data.Files.NodeType.Directory)
                    return 1;
            }

            return StrCmpLogicalW(x.Text, y.Text);
        }
    }
}
