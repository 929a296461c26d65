/*
 * Presents one node of a project's file-system tree as a view-model for the tree view, with its
 * icon, tooltip, status-bar text and context menu. The constructor reads the wrapped Node, picks
 * an icon by classifying it (following symbolic links and guarding against cycles), then builds
 * one child FileSystemNode per entry in the node's Children, so building the whole subtree is
 * recursive. Sibling order is by the stored NodeType first and then the base comparison.
 * Context-menu actions copy the path to the clipboard, save the single node, or hand the children
 * to the dump service wrapped in a temporary directory node, optionally as a zip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using Common.Resources;
using Common.Utils;
using Data.Files;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Logic.Services.Project;
using Services.Logger;
using Services.Trace;
using Utils.Collections;
using WPFComponents.Commands;
using WPFComponents.DataControllers;
using WPFComponents.Services.FileSystemDump;
using WPFComponents.Services.StatusBar;

namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// Wraps a Node or a FileSystem root and keeps the captured NodeType for sorting and for
    /// choosing the context menu.
    /// </summary>
    public class FileSystemNode : BaseCollectionNode
    {
        #region Fields

        /// <summary>
        /// Display classes used only to pick an icon. They combine the kind of entry, whether it is
        /// a link, whether it is deleted, and whether a file is empty, has children, or carries the
        /// Container flag.
        /// </summary>
        private enum FilesystemTypes
        {
            FileSystem,
            File,
            FileDeleted,
            FileEmpty,
            FileEmptyDeleted,
            FileEmbedded,
            FileEmbeddedDeleted,
            FileEmbedding,
            FileEmbeddingDeleted,

            /// <summary>
            /// Link variants, produced by GetNodeType when a link resolves to a target; LinkUnknown
            /// covers links that cannot be resolved or that loop.
            /// </summary>
            LinkUnknown,
            LinkFile,
            LinkFileDeleted,
            LinkFileDeletedEmpty,
            LinkFileEmpty,

            Directory,
            DirectoryDeleted,
            LinkDirectory,
            LinkDirectoryDeleted,

            Unknown,
        }

        /// <summary>
        /// Format strings for the tooltip, each taking one value as {0}; they are looked up once,
        /// when the type is first used, and shared by every instance.
        /// </summary>
        private static readonly string NodeSizeResource =
            ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeNodeSize");
        private static readonly string NodeCreationResource =
            ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeCreation");
        private static readonly string NodeModifiedResource =
            ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeLastModify");
        private static readonly string NodeAccessedResource =
            ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeLastAccess");

        /// <summary>
        /// Copied from node.Type when the node is built and never changed afterwards, so Compare
        /// and OnRefreshMenuItems keep using this value even if the underlying Node's Type changes
        /// later.
        /// </summary>
        private readonly NodeType _nodeType;
        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Throws ArgumentNullException for a null node. Building the node also builds its whole
        /// subtree, because BuildNodes creates a child FileSystemNode per child, and each of those
        /// builds its own children.
        /// </summary>
        public FileSystemNode(Guid projectId, Node node, BaseNode parent)
            : base(projectId, node, parent, node.Name, null)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            Id = node.Id;
            // Together with KeepNodesSorted, children are kept ordered by Compare as they are
            // added.
            IsNaturalSort = true;
            KeepNodesSorted = true;
            // The Node's own Children list is the source of the child tree nodes that BuildNodes
            // and OnAddItem create.
            Collection = node.Children;
            IsCountVisible = false;
            // GetToolTip depends on CanBeOpened and Title, which both read Data, so the tooltip
            // can be built before _nodeType is assigned.
            ToolTip = GetToolTip();
            _nodeType = node.Type;
            Image = GetNodeImage(node);
            
            // Children have to exist before the node is shown, because the Dump and Zip menu
            // entries are offered only when Nodes.Count is greater than zero.
            BuildNodes();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// False for a FileSystem root and for a node whose Type is exactly Directory; a Type that
        /// combines Directory with other flags still counts as openable. Files and links count as
        /// openable.
        /// </summary>
        public override bool CanBeOpened
        {
            get
            {
                var node = (Node) Data;
                return !(Data is FileSystem)
                    && node.Type != NodeType.Directory;
            }
        }

        public Node DataNode
        {
            get
            {
                return Data as Node;
            }
        }

        /// <summary>
        /// True only for DeletedState.Deleted; any other DeletedState counts as not deleted.
        /// </summary>
        public bool IsDeleted
        {
            get
            {
                return DataNode.Deleted == DeletedState.Deleted;
            }
        }

        public bool IsLink
        {
            get
            {
                return Data is Link;
            }
        }

        /// <summary>
        /// Always false, so the node is never treated as empty, whatever the count of its children.
        /// </summary>
        public override bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds one status-bar line from the absolute path, the formatted size (files only) and
        /// the modify time (only when set). The parts are joined with four spaces.
        /// </summary>
        protected override void SelectedChanged()
        {
            base.SelectedChanged();

            var fullPath = DataNode.AbsolutePath;
            var size = DataNode.Size;
            var modifyTime = DataNode.ModifyTime;

            var statuses = new List<string> { ResourceService.GetString("FilePath_DF0", fullPath) };
            // Bit test: any node whose Type has the Directory flag set is shown without a size.
            if ((DataNode.Type & NodeType.Directory) == 0)
            {
                statuses.Add(ResourceService.GetString("ClientProjectTreeProjectTreeNodeFileSystemBaseSize",
                                                       FileUtilities.FormatByteSize(size)));
            }

            if (modifyTime != null)
            {
                statuses.Add(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeLastModify",
                                                       modifyTime));
            }

            var status = string.Join("    ", statuses);
            StatusBarService.SetMessage(status);
        }

        /// <summary>
        /// Any property change on the Node refreshes the title from Name and rebuilds the tooltip;
        /// the icon and the stored node type are left as they were when the node was built.
        /// </summary>
        protected override void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Title = ((Node) Data).Name;
            ToolTip = GetToolTip();
        }

        /// <summary>
        /// Creates a child through OnAddItem for each existing entry, in list order, and then
        /// updates the empty state. A null Collection yields no children.
        /// </summary>
        protected void BuildNodes()
        {
            if (Collection != null)
            {
                for (int i = 0; i < Collection.Count; i++)
                {
                    OnAddItem(Collection[i]);
                }
            }

            RefreshIsEmpty();
        }

        /// <summary>
        /// Returns null for nodes that cannot be opened (file-system roots and plain directories),
        /// so they show no tooltip. Other nodes get the title, then the size, then each timestamp
        /// that is set, one per line.
        /// </summary>
        private string GetToolTip()
        {
            if (!CanBeOpened)
            {
                return null;
            }

            var node = (Node) Data;
            var toolTip = new StringBuilder();
            toolTip.AppendLine(Title);
            toolTip.AppendLine(string.Format(NodeSizeResource, node.Size));
            if (node.CreationTime != null)
            {
                toolTip.AppendLine(string.Format(NodeCreationResource, node.CreationTime));
            }
            if (node.ModifyTime != null)
            {
                toolTip.AppendLine(string.Format(NodeModifiedResource, node.ModifyTime));
            }
            if (node.AccessTime != null)
            {
                toolTip.AppendLine(string.Format(NodeAccessedResource, node.AccessTime));
            }

            // Trim removes the line break that AppendLine leaves after the last entry.
            return toolTip.ToString().Trim();
        }

        /// <summary>
        /// Turns the class of a link's resolved target into the matching link class, for example
        /// File becomes LinkFile and Directory becomes LinkDirectory. Values with no case, such as
        /// LinkUnknown or FileEmbedded, come back unchanged.
        /// </summary>
        static private FilesystemTypes AddLinkToFileType(FilesystemTypes t)
        {
            switch (t)
            {
                case FilesystemTypes.File:
                    return FilesystemTypes.LinkFile;
                case FilesystemTypes.FileEmpty:
                    return FilesystemTypes.LinkFileEmpty;
                case FilesystemTypes.FileDeleted:
                    return FilesystemTypes.LinkFileDeleted;
                case FilesystemTypes.FileEmptyDeleted:
                    return FilesystemTypes.LinkFileDeletedEmpty;
                case FilesystemTypes.Directory:
                    return FilesystemTypes.LinkDirectory;
                case FilesystemTypes.DirectoryDeleted:
                    return FilesystemTypes.LinkFileDeleted;
               // Other Cases: statement explicitly returns default case 
                default:
                    return t;
            }
        }

        /// <summary>
        /// Classifies a node for its icon. The checks run in a fixed order: file-system root, File
        /// flag, exact Directory, resolvable link, Link type, and finally Unknown. usedNodes is the
        /// set of nodes already visited while following a chain of links, so callers normally pass
        /// nothing.
        /// </summary>
        static private FilesystemTypes GetNodeType(Node node, HashSet<Node> usedNodes = null)
        {
            var fs = node as FileSystem;
            if (fs != null)
            {
                return FilesystemTypes.FileSystem;
            }

            bool isDeleted = node.Deleted == DeletedState.Deleted;

            // Among files, empty data takes priority over children, and children take priority
            // over the Container flag. So an empty file that has children is still classed
            // FileEmpty.
            if ((node.Type & NodeType.File) == NodeType.File)
            {
                if (node.Data == null || node.Data.Length == 0)
                {
                    return !isDeleted ? FilesystemTypes.FileEmpty : FilesystemTypes.FileEmptyDeleted;
                }
                
                if (node.Children.Count != 0)
                {
                    return !isDeleted ? FilesystemTypes.FileEmbedded : FilesystemTypes.FileEmbeddedDeleted;
                }
                if ((node.Type & NodeType.Container) == NodeType.Container)
                {
                    return !isDeleted ? FilesystemTypes.FileEmbedding : FilesystemTypes.FileEmbeddingDeleted;
                }
                
                return !isDeleted ? FilesystemTypes.File : FilesystemTypes.FileDeleted;
            }

            // Only an exact Directory value matches here; a directory type that carries other
            // flags falls through to the link and Unknown checks.
            if (node.Type == NodeType.Directory)
            {
                return !isDeleted ? FilesystemTypes.Directory : FilesystemTypes.DirectoryDeleted;
            }

            var link = node as Link;
            if (link != null)
            {
                // The starting link is put in the set so that a chain which leads back to it is
                // caught. For example, with A linking to B and B linking to A, the set starts as
                // {A}, B is added, B resolves to A, and the result is LinkUnknown.
                if (usedNodes == null)
                {
                    usedNodes = new HashSet<Node> {node};
                }
                if (!string.IsNullOrEmpty(link.LinkPath))
                {
                    try
                    {
                        var attachedNode = link.GetNode();
                        if (attachedNode != null)
                        {
                            if (usedNodes.Contains(attachedNode))
                            {
                                ServiceLog.Warning("Circular Symbolic-Links, see node: '{0}'", node.AbsolutePath);
                                // Prevent Stack-Overflow in circular links
                                return FilesystemTypes.LinkUnknown;
                            }
                            usedNodes.Add(attachedNode);
                            // Recurses on the target with the shared set, then converts the
                            // target's class into its link form. A LinkUnknown from deeper in the
                            // chain passes through unchanged.
                            return AddLinkToFileType(GetNodeType(attachedNode, usedNodes));
                        }
                    }
                    catch (Exception ex)
                    {
                        // A lookup failure is only logged; control falls through, so a node typed
                        // as Link still ends up as LinkUnknown.
                        ServiceLog.Warning("Failed to find file link: {0}, Error; {1}", node.Name, ex);
                    }
                }
            }

            // Reached by links with an empty LinkPath, by links whose target is null or could not
            // be looked up, and by nodes that are not Link objects but have the Link type.
            if (node.Type == NodeType.Link)
            {
                return FilesystemTypes.LinkUnknown;
            }

            // Anything left over, for example a Type without the File flag that is neither exactly
            // Directory nor Link.
            return FilesystemTypes.Unknown;
        }

        /// <summary>
        /// Maps the class from GetNodeType to a pack URI of an image inside the WPFComponents
        /// assembly. Every enum member has its own case, so the exception is raised only for a
        /// value outside the enum.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", 
            Justification = "Not more complex than its siblings")]
        static private string GetNodeImage(Node node)
        {
            var nodeType = GetNodeType(node);
            switch (nodeType)
            {
                case FilesystemTypes.FileSystem:
                    return "pack://application:,,,/WPFComponents;component/Resources/fileSystems.png";

                case FilesystemTypes.File:
                    return "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/File.png";
                case FilesystemTypes.FileDeleted:
                    return "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/FileDeleted.png";
                case FilesystemTypes.FileEmpty:
                    return "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/FileEmpty.png";
                case FilesystemTypes.FileEmptyDeleted:
                    return
                        "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/FileDeletedEmpty.png";
                case FilesystemTypes.FileEmbedded:
                    return
                        "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/FileEmbedded.png";
                case FilesystemTypes.FileEmbeddedDeleted:
                    return
                        "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/FileEmbeddedDeleted.png";
                case FilesystemTypes.FileEmbedding:
                    return
                        "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/FileEmbedding.png";
                case FilesystemTypes.FileEmbeddingDeleted:
                    return
                        "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/FileEmbeddingDeleted.png";

                // Links
                case FilesystemTypes.LinkUnknown:
                    return "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/LinkUnknown.png";
                case FilesystemTypes.LinkFile:
                    return "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/FileLink.png";
                case FilesystemTypes.LinkFileDeleted:
                    return
                        "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/FileLinkDeleted.png";
                case FilesystemTypes.LinkFileDeletedEmpty:
                    return
                        "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/FileDeletedEmptyLink.png";
                case FilesystemTypes.LinkFileEmpty:
                    return "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/FileLinkEmpty.png";

                case FilesystemTypes.Directory:
                    return "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Directory.png";
                case FilesystemTypes.DirectoryDeleted:
                    return
                        "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/DirectoryDeleted.png";
                case FilesystemTypes.LinkDirectory:
                    return
                        "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/DirectoryLink.png";
                case FilesystemTypes.LinkDirectoryDeleted:
                    return
                        "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/DirectoryDeletedLink.png";

                // UnknownImage comes from the base class; it is not a resource in this switch.
                case FilesystemTypes.Unknown:
                    return UnknownImage;

                default:
                    throw new ArgumentOutOfRangeException(string.Format("Unknown type: {0}", nodeType));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each item in Collection is cast to Node; an item of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        protected override bool OnAddItem(object newItem)
        {
            AddNode(new FileSystemNode(ProjectId, (Node) newItem, this));
            return true;
        }

        #endregion

        #region Methods Implementation of ITreeNodePresenter

        /// <summary>
        /// Content for the viewer comes from NodeController for the wrapped Node and the requested
        /// display method.
        /// </summary>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            return NodeController.GetDataContents(Data as Node, displayMethod);
        }

        #endregion

        #region Methods Implementation of IComparer<ITreeNode>

        /// <summary>
        /// Sorts by the NodeType captured at build time, so nodes of different types are grouped by
        /// the numeric value of that type, the lower value first. Ties are resolved by the base
        /// comparison, which can apply the natural sort.
        /// </summary>
        public override int Compare(ITreeNode x, ITreeNode y)
        {
            var nx = x as FileSystemNode;
            var ny = y as FileSystemNode;

            var result =  (int)nx._nodeType - (int)ny._nodeType;
            if (result != 0)
            {
                return result;
            }

            return base.Compare(x, y);
        }

        #endregion

        #region Methods Overrides of BaseNode

        /// <summary>
        /// Only a captured type exactly equal to File or to Directory changes the menu; any other
        /// value, including combined flags, leaves the menu as it is. Files keep the base entries
        /// and add more, while directories replace the base entries.
        /// </summary>
        protected override void OnRefreshMenuItems()
        {
            switch (_nodeType)
            {
                case NodeType.File:
                    base.OnRefreshMenuItems();
                    MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeCopyPath"), CopyPath));
                    MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("GlobalSaveAs"), SaveAs, new Uri("pack://application:,,,/WPFComponents;component/Resources/dumpFS.png")));

                    // Dump and Zip act on the children, so they are offered only when child nodes
                    // exist.
                    if (Nodes.Count > 0)
                    {
                        MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump"), Dump, new Uri("pack://application:,,,/WPFComponents;component/Resources/dumpFS.png")));
                        MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeSaveToZip"), Zip));
                    }
                    break;
                case NodeType.Directory:
                    MenuItems.Clear();
                    MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeCopyPath"), CopyPath));
                    if (Nodes.Count > 0)
                    {
                        MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump"),
                                                            Dump, new Uri("pack://application:,,,/WPFComponents;component/Resources/dumpFS.png")));
                        MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeSaveToZip"),
                                                            Zip));
                    }
                    break;
            }
        }

        # endregion

        /// <summary>
        /// Any exception from the clipboard is caught and ignored, so a failed copy has no visible
        /// effect.
        /// </summary>
        private void CopyPath()
        {
            try
            {
                Clipboard.SetText(((Node)Data).AbsolutePath);
            }
            catch (Exception)
            {
            }
        }

        private void Dump()
        {
            Dump(false);
        }

        private void Zip()
        {
            Dump(true);
        }

        /// <summary>
        /// Saves only this node through the dump service, using the project looked up by ProjectId.
        /// </summary>
        private void SaveAs()
        {
            FileSystemDumpService.DumpSingleNode(DataNode, ProjectService.GetProject(ProjectId));
        }

        /// <summary>
        /// Puts the non-null children under a temporary Directory node named after this node's
        /// title and passes it to the dump service; zip selects a zip archive. Errors are traced
        /// and logged instead of being thrown.
        /// </summary>
        private void Dump(bool zip)
        {
            // Does nothing unless Collection is an IEnumerable of Node and holds at least one
            // non-null entry.
            var nodes = Collection as IEnumerable<Node>;
            if (nodes == null)
            {
                return;
            }

            var validNodes = new List<Node>(nodes.Where(n => n != null));
            if (validNodes.Count == 0)
            {
                return;
            }

            var tempResult = new Node(Title, NodeType.Directory);
            // Only the first child's Parent is saved and then written back to every child, which
            // matches when all children share one parent, as children of this node do.
            var oldParent = validNodes.First().Parent;

            try
            {
                tempResult.Children.AddRange(validNodes);
                FileSystemDumpService.Dump(tempResult, zip, ProjectService.GetProject(ProjectId));
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, "An error occured while dumping file systems.");
                ServiceLog.Error(ex);
            }
            finally
            {
                // Runs even if the dump fails, so each child again has the saved Parent once the
                // temporary node has been used.
                foreach (var node in validNodes)
                {
                    node.Parent = oldParent;
                }
            }
        }
    }
}
