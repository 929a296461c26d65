/*
 * Keeps the child nodes of a ProjectNode in step with a collection. CollectionChangeEventHandler
 * subscribes to an INotifyCollectionChanged source and turns each change into calls to Generate,
 * Remove and Clear on its owner node, using caller-supplied filters to choose which items get
 * nodes and which node belongs to a removed item. RelocateNode moves a node back into its sorted
 * place among its siblings, on the UI thread, using ProjectNodeLogicalComparer and the list binary
 * search. The comparer puts files before other file-system entries and otherwise orders node text
 * the way the Windows shell does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using WPFComponents.Workspace;

namespace WPFComponents.ProjectTree {
    internal static class ProjectTreeUtil {
        /// <summary>
        /// Each child is cast to ProjectNode, so a child of any other TreeNode type throws
        /// InvalidCastException.
        /// </summary>
        public static ProjectNode[] ToArray(this TreeNodeCollection treeNodeCollection)
        {
            var nodes = new ProjectNode[treeNodeCollection.Count];
            for (var i = 0; i < treeNodeCollection.Count; i++)
			{
                nodes[i] = (ProjectNode)treeNodeCollection[i];
			}
            return nodes;
        }

        /// <summary>
        /// Binds one owner node to one or more collections. Adds create nodes through the add
        /// filter, removes find nodes through the remove filter, Reset rebuilds everything, and
        /// Replace removes and then inserts at the collection's index.
        /// </summary>
        public class CollectionChangeEventHandler<TNode, TItem>
            where TNode : ProjectNode {

            public CollectionChangeEventHandler(ProjectNode owner, TreeAddFilterDelegate<TItem> addFilter, TreeRemoveFilterDelegate<TNode, TItem> removeFilter) : this(owner, addFilter, removeFilter, false) {
            }

            public CollectionChangeEventHandler(ProjectNode owner, TreeAddFilterDelegate<TItem> addFilter, TreeRemoveFilterDelegate<TNode, TItem> removeFilter, bool expandOnAdd) {
                Owner = owner;
                AddFilter = addFilter;
                RemoveFilter = removeFilter;
                ExpandOnAdd = expandOnAdd;
            }

            /// <summary>
            /// Each Register adds another subscription, so registering the same collection twice
            /// applies every change twice until Unregister is called as many times.
            /// </summary>
            public void Register(INotifyCollectionChanged collection) {
                collection.CollectionChanged += OnCollectionChange;
            }

            public void Unregister(INotifyCollectionChanged collection) {
                collection.CollectionChanged -= OnCollectionChange;
            }

            private void OnCollectionChange(object sender, NotifyCollectionChangedEventArgs e) {
                // Only Add, Remove, Reset and Replace are handled; any other action, such as Move,
                // leaves the tree unchanged.
                if (e.Action == NotifyCollectionChangedAction.Add) {
                    Generate<TNode, TItem>(Owner, e.NewItems, AddFilter);
                    if (ExpandOnAdd)
                        Owner.Expand();
                }
                else if (e.Action == NotifyCollectionChangedAction.Remove) {
                    Remove(Owner, e.OldItems, RemoveFilter);
                }
                else if (e.Action == NotifyCollectionChangedAction.Reset) {
                    // After a reset the event carries no items, so the nodes are rebuilt from the
                    // sender itself, and only when it can be enumerated; otherwise the owner is
                    // simply left empty.
                    Clear(Owner);
                    var items = sender as IEnumerable;
                    if (items != null) {
                        Generate<TNode, TItem>(Owner, items, AddFilter);

                    }
                }
                else if (e.Action == NotifyCollectionChangedAction.Replace) {
                    Remove(Owner, e.OldItems, RemoveFilter);
                    // The collection's starting index is used as the tree position, so new nodes
                    // land beside the right neighbours only when tree nodes and collection items
                    // line up one to one.
                    Generate<TNode, TItem>(Owner, e.NewItems, AddFilter, e.NewStartingIndex);
                }
            }

            private ProjectNode Owner { get; set; }
            private bool ExpandOnAdd { get; set; }
            private TreeAddFilterDelegate<TItem> AddFilter { get; set; }
            private TreeRemoveFilterDelegate<TNode, TItem> RemoveFilter { get; set; }
        }

        /// <summary>
        /// One shared comparer is used by every RelocateNode call; it holds no state.
        /// </summary>
        static ProjectNodeLogicalComparer _comparer = new ProjectNodeLogicalComparer();

        public static void Generate<TNode, TItem>(ProjectNode owner, IEnumerable items, TreeAddFilterDelegate<TItem> addFilter) where TNode : ProjectNode {
            Generate<TNode, TItem>(owner, items, addFilter, -1);
        }

        /// <summary>
        /// Each item that passes the filter becomes a TNode through Activator, so TNode needs a
        /// public constructor that accepts the item. An index below 0 or beyond the child count
        /// appends everything; otherwise nodes go in one after another, so with index 2 and nodes
        /// A, B, A lands at 2 and B at 3.
        /// </summary>
        public static void Generate<TNode, TItem>(ProjectNode owner, IEnumerable items, TreeAddFilterDelegate<TItem> addFilter, int index) where TNode : ProjectNode {
            var nodes = new List<TNode>();
            foreach (TItem item in items) {
                if (addFilter(item))
                    nodes.Add((TNode)Activator.CreateInstance(typeof(TNode), item));
            }
            if (index < 0 || index > owner.Nodes.Count)
                owner.Nodes.AddRange(nodes.ToArray());
            else
                foreach (TNode node in nodes)
                    owner.Nodes.Insert(index++, node);
        }

        /// <summary>
        /// For each item, only the first child that the filter matches is removed. The break is
        /// required because changing owner.Nodes while the inner foreach is still walking it would
        /// throw. The loop also casts every child it reaches to TNode, so a child of another type
        /// throws.
        /// </summary>
        public static void Remove<TNode, TItem>(ProjectNode owner, IEnumerable items, TreeRemoveFilterDelegate<TNode, TItem> removeFilter) where TNode : ProjectNode {
            foreach (TItem item in items) {
                foreach (TNode node in owner.Nodes) {
                    if (removeFilter(node, item)) {
                        owner.Nodes.Remove(node);
                        break;
                    }
                }
            }
        }

        public static void Clear(ProjectNode owner) {
            owner.Nodes.Clear();
        }

        /// <summary>
        /// Restores a node's sorted position after something that affects its order, such as its
        /// text, has changed. Siblings must already be in comparer order. A node with no parent is
        /// left alone, and calls from other threads are re-run on the UI thread through
        /// WorkspaceManager.
        /// </summary>
        public static void RelocateNode(ProjectNode node) {
            var nodes = node.Parent;
            if (nodes == null)
                return;
            var tns = nodes.Nodes;
            if (WorkspaceManager.InvokeRequired) {
                WorkspaceManager.SafeThreadCall<ProjectNode>(RelocateNode, node);
                return;
            }
            // The node is taken out first so the search cannot land on the node itself; with it
            // gone, BinarySearch returns the insertion point among the remaining siblings.
            tns.Remove(node);
            int index = tns.BinarySearch(node, _comparer);
            tns.Insert(index, node);
        }


    }

    /// <summary>
    /// Orders project nodes for RelocateNode: a null node sorts first. When both nodes are
    /// ProjectFileSystemNode, a File entry sorts before any other type. All other pairs, including
    /// two files, are ordered by their text.
    /// </summary>
    internal class ProjectNodeLogicalComparer : IComparer<ProjectNode> {
        public int Compare(ProjectNode x, ProjectNode y) {
            return LogicalCompare(x, y);
        }

        [System.Runtime.InteropServices.DllImport("shlwapi.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern int StrCmpLogicalW(string x, string y);

        public static int LogicalCompare(ProjectNode x, ProjectNode y) {
            if (Object.ReferenceEquals(x, y)) return 0;
            if (Object.ReferenceEquals(x, null)) return -1;
            if (Object.ReferenceEquals(y, null)) return 1;
            var storage1 = x as ProjectFileSystemNode;
            var storage2 = y as ProjectFileSystemNode;
            if ((storage1 != null) && (storage2 != null) ){
                if ((storage1.Node.Type == Data.Files.NodeType.File) &&
                     (storage2.Node.Type != Data.Files.NodeType.File)){
                     return -1;
                }
                if ((storage1.Node.Type != Data.Files.NodeType.File) &&
                     (storage2.Node.Type == Data.Files.NodeType.File)){
                     return 1;
                }
            }
            return StrCmpLogicalW(x.Text, y.Text);
        }
    }
}
