/*
 * Keeps a per-project registry of root tree nodes, filled from tree events, and tracks the
 * selected tree node. It also maps data-model objects (memory nodes, file system nodes, memory
 * images) to the tree nodes that display them. The constructor subscribes to root creation,
 * selection change and active-project change, so the service only knows about roots created after
 * it exists. Lookups go project Guid → root → category node, then down one tree level per item of
 * the data object's hierarchy, matching each child's Data by reference. Selecting goes through
 * SelectedNode, which expands and selects the target in the tree.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Zalvetor.Common.Services.Infrastructure;
using Data;
using Data.Files;
using Data.Memory;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Events.Tree;
using Infrastructure.Interfaces.Tree;
using Logic.Services.Project;
using Microsoft.Practices.Prism.Events;

namespace Presentation.Services.ProjectTree
{
    public class ProjectTreeService
    {
        /// <summary>
        /// The node last recorded as selected; the setter and the tree's selection event keep it in
        /// step, and it may be null.
        /// </summary>
        private ITreeNode _selectedNode;
        /// <summary>
        /// Project Guid to root tree node; written only by OnNewRootTreeNodeCreated and read by
        /// every lookup below.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, IRootNode> _projectsRootNodes = new ConcurrentDictionary<Guid, IRootNode>();
        private readonly IEventAggregator _eventAggregator = ServiceManager.Get<IEventAggregator>();

        public ProjectTreeService()
        {
            // A root created before this instance subscribed is never registered, so lookups for
            // that project return null.
            _eventAggregator.GetEvent<MainTreeRootCreatedEvent>().Subscribe(OnNewRootTreeNodeCreated);
            _eventAggregator.GetEvent<MainTreeSelectionChangedEvent>().Subscribe(OnSelectedNodeChanged);
            _eventAggregator.GetEvent<ActiveProjectChangedEvent>().Subscribe(OnActiveProjectChanged);
        }

        public ITreeNode SelectedNode
        {
            get { return _selectedNode; }
            set
            {
                // The equality check breaks a feedback loop: if selecting a node makes the tree
                // report the same node back through OnSelectedNodeChanged, the setter sees no
                // change and stops.
                if (_selectedNode != value)
                {
                    _selectedNode = value;
                    // Null is stored, but nothing in the tree is touched.
                    if (value != null)
                    {
                        SelectNode(value);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no root is registered for projectId. Otherwise the root resolves the
        /// node from its category and optional data, and assigning it expands and selects it.
        /// </summary>
        public void SelectNode(Guid projectId, TreeNodeCategories nodeType, object data = null)
        {
            IRootNode project;
            if (!_projectsRootNodes.TryGetValue(projectId, out project))
                return;

            SelectedNode = project.GetNode(nodeType, data);
        }

        /// <summary>
        /// The same lookup without selecting; returns null for an unknown project.
        /// </summary>
        public ITreeNode GetNode(Guid projectId, TreeNodeCategories nodeType, object data = null)
        {
            IRootNode project;
            if (!_projectsRootNodes.TryGetValue(projectId, out project))
                return null;

            return project.GetNode(nodeType, data);
        }

        public IRootNode GetRootNode(Guid guid)
        {
            IRootNode project;
            if (_projectsRootNodes.TryGetValue(guid, out project))
                return project;
            return null;
        }

        public ITreeNode GetMemoryRangeNodeFromMemoryNode(MemoryNode memoryNode)
        {
            if (memoryNode == null)
                throw new ArgumentNullException("memoryNode");

            // Climbs to the topmost ancestor, which must be a MemoryRange or the cast below throws
            // InvalidCastException.
            var memoryNodeRoot = memoryNode;
            while (memoryNodeRoot.Parent != null)
                memoryNodeRoot = memoryNodeRoot.Parent;

            var dataStore = ((MemoryRange)memoryNodeRoot).DataStore;
            if (dataStore == null)
                return null;


            var projectState = dataStore.ProjectState;
            if (projectState == null)
                return null;

            // Only projects still listed by ProjectService are searched; any other project yields
            // null.
            if (!ProjectService.Projects.Contains(projectState))
                return null;


            var projectNode = GetNode(projectState.Guid, TreeNodeCategories.MemoryRanges);
            return GetFromMemoryNode(projectNode, memoryNode);
        }

        /// <summary>
        /// File system counterpart of the memory lookup: it starts from the FileSystemFiles
        /// category and descends through the node's hierarchy.
        /// </summary>
        public ITreeNode GetFileSystemNodeFromNode(Node node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            var fileSystemNode = node.FileSystem;
            if (fileSystemNode == null)
                return null;

            var dataStore = fileSystemNode.DataStore;
            if (dataStore == null)
                return null;
            var projectState = dataStore.ProjectState;
            if (projectState == null)
                return null;
            if (!ProjectService.Projects.Contains(projectState))
                return null;

            var projectNode = GetNode(projectState.Guid, TreeNodeCategories.FileSystemFiles);

            return projectNode != null
                ? GetProjectNode(projectNode, node)
                : null;
        }

        /// <summary>
        /// Unlike the memory-range lookup, this does not climb parents, so memoryNode itself must
        /// be a MemoryRange. Each direct child of the Analyzed category must carry an Image as
        /// Data, and its Memory is compared by reference.
        /// </summary>
        public ITreeNode GetImageNodeFromMemoryNode(MemoryNode memoryNode)
        {
            if (memoryNode == null)
                throw new ArgumentNullException("memoryNode");

            var dataStore = ((MemoryRange)memoryNode).DataStore;
            if (dataStore == null)
                return null;

            var projectState = dataStore.ProjectState;
            if (projectState == null)
                return null;
            if (!ProjectService.Projects.Contains(projectState))
                return null;

            var alalysisSystemNode = GetNode(projectState.Guid, TreeNodeCategories.Analyzed);
            if (alalysisSystemNode == null)
                return null;

            ITreeNode rootNode = null;
            // There is no break, so if several images share this memory the last one wins; if none
            // matches, the result is null.
            foreach (var node in alalysisSystemNode.Nodes)
            {
                var data = (Image) node.Data;
                if (data.Memory == memoryNode)
                    rootNode = node;
            }
            return rootNode;
        }


        /// <summary>
        /// Marks the newly active project's root as selected in the tree; ignored when no root is
        /// registered for it.
        /// </summary>
        private void OnActiveProjectChanged(ProjectEventArgs args)
        {
            if (args.ProjectState == null)
                return;
            IRootNode project;
            if (_projectsRootNodes.TryGetValue(args.ProjectState.Guid, out project))
            {
                project.IsSelected = true;
            }
        }

        private void OnSelectedNodeChanged(TreeEventArgs args)
        {
            // Only selection, not deselection, updates SelectedNode.
            if (args.Node.IsSelected)
            {
                SelectedNode = args.Node;
            }
        }

        /// <summary>
        /// A non-root node throws ArgumentException. The first root registered for a ProjectId is
        /// kept and later ones are ignored.
        /// </summary>
        private void OnNewRootTreeNodeCreated(TreeEventArgs args)
        {
            if (!typeof(IRootNode).IsAssignableFrom(args.Node.GetType()))
                throw new ArgumentException("Node is not root type node");
            IRootNode project;
            if (!_projectsRootNodes.TryGetValue(args.Node.ProjectId, out project))
                _projectsRootNodes.TryAdd(args.Node.ProjectId, args.Node as IRootNode);


        }

        /// <summary>
        /// Calls ExpendToNode before marking the node selected; null is ignored.
        /// </summary>
        private static void SelectNode(ITreeNode treeNode)
        {
            if (treeNode != null)
            {
                treeNode.ExpendToNode();
                treeNode.IsSelected = true;
            }
        }

        /// <summary>
        /// Moves down one tree level per item of memoryNode.GetHierarchy(), taking the first child
        /// whose Data is that item. Example: a three-item hierarchy moves three levels below root.
        /// If the second item has no matching child, the result is null. A null root also gives
        /// null.
        /// </summary>
        private static ITreeNode GetFromMemoryNode(ITreeNode root, MemoryNode memoryNode)
        {
            var node = root;
            if (root == null)
                return null;

            var parents = memoryNode.GetHierarchy();

            foreach (var item in parents)
            {

                var foundParent = false;
                foreach (var memoryNodeVM in node.Nodes)
                {
                    if (memoryNodeVM.Data == item)
                    {
                        node = memoryNodeVM;
                        foundParent = true;
                        break;
                    }
                }
                if (!foundParent)
                    return null;
            }

            return node;
        }

        /// <summary>
        /// The same descent for file system nodes. Root must be non-null, which
        /// GetFileSystemNodeFromNode checks before calling.
        /// </summary>
        private static ITreeNode GetProjectNode(ITreeNode root, Node node)
        {
            var iNode = root;

            var parents = node.GetHierarchy();
            foreach (var item in parents)
            {
                var foundParent = false;
                foreach (ITreeNode treeNode in iNode.Nodes)
                {
                    if (treeNode.Data == item)
                    {
                        iNode = treeNode;
                        foundParent = true;
                        break;
                    }
                }
                if (!foundParent)
                    return null;
            }
            return iNode;
        }
    }
}
