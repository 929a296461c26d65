/*
 * Keeps one tree root per open project, keyed by project Guid, and maps data objects such as
 * memory nodes, file-system nodes and images back to the tree nodes that show them. Roots arrive
 * through MainTreeRootCreatedEvent and leave on ProjectClosingEvent, and tree selections arrive
 * through MainTreeSelectionChangedEvent and are mirrored in SelectedNode. Setting SelectedNode
 * from code expands the tree to that node and selects it. Each lookup first resolves the object's
 * ProjectState and requires it to be in ProjectService.Projects. It then fetches a category node
 * under that project's root and walks down level by level, matching child Data by reference.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Events.Tree;
using Infrastructure.Interfaces.Tree;
using Logic.Services.Project;
using Microsoft.Practices.Prism.Events;
using WPFComponents.ViewModels.Tree;
using Data.Files;
using Data.Memory;
using Data.Store;
using MemoryNode = Data.Memory.MemoryNode;

namespace WPFComponents.Services.ProjectTree
{
    public class ProjectTreeService
    {
        private ITreeNode _selectedNode;
        /// <summary>
        /// Only the first root registered for a project Guid is kept, and it stays until
        /// ProjectClosingEvent removes the entry.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, IRootNode> _projectsRootNodes = new ConcurrentDictionary<Guid, IRootNode>();

        private readonly IEventAggregator _eventAggregator = ServiceManager.Get<IEventAggregator>();

        /// <summary>
        /// The three handlers subscribed here are the only places where roots are added or removed.
        /// </summary>
        public ProjectTreeService()
        {
            _eventAggregator.GetEvent<MainTreeRootCreatedEvent>().Subscribe(OnNewRootTreeNodeCreated);
            _eventAggregator.GetEvent<MainTreeSelectionChangedEvent>().Subscribe(OnSelectedNodeChanged);
            _eventAggregator.GetEvent<ProjectClosingEvent>().Subscribe(OnProjectClosed);
        }

        public ITreeNode SelectedNode
        {
            get { return _selectedNode; }
            set
            {
                // Assigning the same instance again does nothing. Because the field is updated
                // before SelectNode runs, a re-entrant set with the same node also stops here.
                if (ReferenceEquals(_selectedNode, value))
                {
                    return;
                }

                _selectedNode = value;

                // Clearing the selection only forgets the node; nothing in the tree is deselected.
                if (value == null)
                {
                    return;
                }

                SelectNode(value);
            }
        }

        /// <summary>
        /// Does nothing for a project with no registered root. If root.GetNode returns null, the
        /// selection is cleared.
        /// </summary>
        public void SelectNode(Guid projectId, TreeNodeCategories nodeType, object data = null)
        {
            IRootNode root;
            if (!_projectsRootNodes.TryGetValue(projectId, out root))
            {
                return;
            }

            SelectedNode = root.GetNode(nodeType, data);
        }

        public ITreeNode GetNode(Guid projectId, TreeNodeCategories nodeType, object data = null)
        {
            IRootNode root;

            // Search in root nodes
            if (!_projectsRootNodes.TryGetValue(projectId, out root))
            {
                return null;
            }

            // Search node node
            return root.GetNode(nodeType, data);
        }

        /// <summary>
        /// Returns null for an unknown Guid instead of throwing.
        /// </summary>
        public IRootNode GetRootNode(Guid guid)
        {
            IRootNode ret;
            return _projectsRootNodes.TryGetValue(guid, out ret) ? ret : null;
        }

        public ITreeNode GetMemoryRangeNodeFromMemoryNode(MemoryNode memoryNode)
        {
            if (null == memoryNode)
            {
                throw new ArgumentNullException("memoryNode");
            }

            // Climbs to the topmost memory node and casts it to MemoryRange; a top node of another
            // type throws InvalidCastException.
            MemoryNode node = memoryNode;
            while (node.Parent != null)
            {
                node = node.Parent;
            }

            var memoryRange = (MemoryRange)node;
            var dataStore = memoryRange.DataStore;
            if (dataStore == null)
            {
                return null;
            }

            ProjectState phoneState = dataStore.ProjectState;
            if (phoneState == null)
            {
                return null;
            }

            // Objects whose ProjectState is not among the open projects yield null.
            if (!ProjectService.Projects.Contains(phoneState))
            {
                return null;
            }

            // The walk starts at the project's MemoryRanges category node, and GetFromMemoryNode
            // returns null if that node is missing.
            ITreeNode root = GetNode(phoneState.Guid, TreeNodeCategories.MemoryRanges);
            return GetFromMemoryNode(root, memoryNode);
        }

        /// <summary>
        /// Tries the file system, camera evidence and phone evidence subtrees in that order,
        /// and the first match wins.
        /// </summary>
        public ITreeNode GetFileSystemNodeFromNode(Node node)
        {
            if (null == node)
            {
                throw new ArgumentNullException("node");
            }

            // Each link from node to FileSystem, DataStore and ProjectState may be null, and any
            // null ends the search with null.
            var fileSystem = node.FileSystem;
            if (fileSystem == null)
            {
                return null;
            }

            var store = fileSystem.DataStore;
            if (store == null)
            {
                return null;
            }

            ProjectState projectState = store.ProjectState;
            if (projectState == null)
            {
                return null;
            }

            if (!ProjectService.Projects.Contains(projectState))
            {
                return null;
            }

            ITreeNode projectNode = GetNode(projectState.Guid, TreeNodeCategories.FileSystems);
            // The FileSystems subtree is skipped when the project has no such category node.
            ITreeNode ret = projectNode == null ? null : GetProjectNode(projectNode, node);

            if (ret != null)
            {
                return ret;
            }

            projectNode = GetNode(projectState.Guid, TreeNodeCategories.CameraEvidence);

            if (projectNode != null)
            {
                ITreeNode manualFileSystemNode = GetProjectNode(projectNode, node);
                if (manualFileSystemNode != null)
                {
                    return manualFileSystemNode;
                }
            }

            projectNode = GetNode(projectState.Guid, TreeNodeCategories.PhoneEvidence);

            return projectNode == null ? null : GetProjectNode(projectNode, node);
        }

        /// <summary>
        /// Returns node with Image pointing to memoryNode or null if failed to find 
        /// </summary>
        public ITreeNode GetImageNodeFromMemoryNode(MemoryNode memoryNode)
        {
            if (null == memoryNode)
            {
                throw new ArgumentNullException("memoryNode");
            }

            // Unlike GetMemoryRangeNodeFromMemoryNode, this does not climb to the top, so
            // memoryNode must itself be a MemoryRange or the cast throws.
            DataStore store = ((MemoryRange)memoryNode).DataStore;
            if (store == null)
            {
                return null;
            }

            ProjectState phoneState = store.ProjectState;
            if (phoneState == null)
            {
                return null;
            }

            if (!ProjectService.Projects.Contains(phoneState))
            {
                return null;
            }

            ITreeNode root = GetNode(phoneState.Guid, TreeNodeCategories.Images);
            if (root == null)
            {
                return null;
            }

            ITreeNode ret = null;

            // Every child of the Images node must carry an Image in Data. The loop does not stop
            // at a match, so with several matches the last one is returned.
            foreach (var node in root.Nodes)
            {
                var currentImage = (Image)node.Data;

                if (currentImage.Memory == memoryNode)
                {
                    ret = node;
                }
            }

            return ret;
        }

        /// <summary>
        /// Only selection updates SelectedNode; a node losing its selection leaves the stored value
        /// as it was.
        /// </summary>
        private void OnSelectedNodeChanged(TreeEventArgs args)
        {
            if (args.Node.IsSelected)
            {
                SelectedNode = args.Node;
            }
        }

        void OnNewRootTreeNodeCreated(TreeEventArgs args)
        {
            // A node that does not implement IRootNode throws ArgumentException from the handler.
            if (!typeof(IRootNode).IsAssignableFrom(args.Node.GetType()))
            {
                throw new ArgumentException("Node is not root type node");
            }

            IRootNode addedRootNode;
            // A second root for an already registered project is dropped, so the first root stays
            // in use.
            if (!_projectsRootNodes.TryGetValue(args.Node.ProjectId, out addedRootNode))
            {
                _projectsRootNodes.TryAdd(args.Node.ProjectId, args.Node as IRootNode);
            }
        }

        private static void SelectNode(ITreeNode treeNode)
        {
            if (treeNode == null)
            {
                return;
            }

            treeNode.ExpendToNode();
            treeNode.IsSelected = true;
        }

        /// <summary>
        /// Walks down from root one level per element of memoryNode.GetHierarchy(), moving into the
        /// child whose Data is that element by reference. Any level without a match returns null.
        /// An empty hierarchy returns root itself, and a hierarchy of three elements ends three
        /// levels below root.
        /// </summary>
        private static ITreeNode GetFromMemoryNode(ITreeNode root, MemoryNode memoryNode)
        {
            ITreeNode currentNode = root;

            if (null == root)
            {
                return null; // none found
            }

            MemoryNode[] hierarchy = memoryNode.GetHierarchy();
            foreach (MemoryNode item in hierarchy)
            {
                bool matchFound = false;

                foreach (var node in currentNode.Nodes)
                {
                    if (!ReferenceEquals(node.Data, item))
                    {
                        continue;
                    }

                    // even if potentially dangerous, move to next node - level in hierarchy
                    currentNode = node;
                    matchFound = true;
                    break; // from inner foreach
                }

                if (!matchFound)
                {
                    return null; // none found
                }
            }

            // if we get here it means that we found the node we we server for
            return currentNode;
        }

        /// <summary>
        /// Does the same level-by-level walk as GetFromMemoryNode, with one difference. At each
        /// level, ManualEvidenceCategoryNode children are searched for a ManualEvidenceNode whose
        /// ManualEvidence list refers to the target node itself. Such a match returns at once, even
        /// before the hierarchy has been walked to its end.
        /// </summary>
        private static ITreeNode GetProjectNode(ITreeNode root, Node node)
        {
            ITreeNode currentNode = root;

            foreach (Node item in node.GetHierarchy())
            {
                bool matchFound = false;

                foreach (ITreeNode childNode in currentNode.Nodes)
                {
                    if (childNode is ManualEvidenceCategoryNode)
                    {
                        // The cast throws InvalidCastException if a child of a category node is
                        // not a ManualEvidenceNode. Children whose Data is not an
                        // IEnumerable<ManualEvidence> are passed over.
                        foreach (ManualEvidenceNode manualEvidenceNode in childNode.Nodes.Cast<ManualEvidenceNode>())
                        {
                            var manualEvidenceNodeData = manualEvidenceNode.Data as IEnumerable<ManualEvidence>;
                            if (null != manualEvidenceNodeData && manualEvidenceNodeData.Any(ev => ReferenceEquals(ev.Node, node)))
                            {
                                return manualEvidenceNode;
                            }
                        }

                        // not found
                        continue;
                    }

                    // Category nodes never become currentNode; only a child whose Data is the
                    // current hierarchy item does.
                    if (!ReferenceEquals(childNode.Data, item))
                    {
                        continue;
                    }

                    currentNode = childNode;
                    matchFound = true;
                    break; // from inner foreach
                }

                if (!matchFound)
                {
                    return null; // none found
                }
            }

            // if we get here it means that we found the node we we server for
            return currentNode;
        }

        /// <summary>
        /// Clears SelectedNode first when it belongs to the closing project, then removes that
        /// project's root. A project without a root is ignored.
        /// </summary>
        private void OnProjectClosed(ProjectEventArgs e)
        {
            Guid key = e.ProjectState.Guid;

            // Removed from nodes list
            if (!_projectsRootNodes.ContainsKey(e.ProjectState.Guid))
            {
                return;
            }

            // Update selected node
            if (SelectedNode != null)
            {
                if (SelectedNode.ProjectId.Equals(key))
                {
                    SelectedNode = null;
                }
            }

            // remove read root (project was closed)
            IRootNode removedNode;
            _projectsRootNodes.TryRemove(key, out removedNode);
        }
    }
}
