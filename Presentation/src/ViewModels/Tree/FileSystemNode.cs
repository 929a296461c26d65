/*
 * Tree view model for one file system Node, whose children are built recursively as further
 * FileSystemNode instances. The constructor captures the node's Type, picks an icon and builds the
 * whole subtree eagerly. The icon comes from a private classification that combines kind (file,
 * directory, link), deleted state, emptiness and embedding. For links, it follows the target chain
 * and stops on cycles. Sorting puts nodes with different Type values in numeric order first, then
 * uses the base comparison. The context menu depends on whether the node is a file or a directory
 * and whether it has children. Its entries copy the path or hand the node to
 * FileSystemDumpService.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using Data;
using Data.Files;
using Data.Store;
using Infrastructure;
using Infrastructure.Events.Tree;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Presentation.DataControllers;
using Presentation.Services.FileSystemDump;
using Services.Logger;
using WPFComponents.ViewModels;
using Common.Resources;
using Logic.Services.Project;
#pragma warning disable 169
#pragma warning disable 414
#pragma warning disable 649
namespace Presentation.ViewModels.Tree
{
    public class FileSystemNode : BaseCollectionNode
    {
        /// <summary>
        /// Copied from node.Type at construction and used for sorting and for the menu; later
        /// changes to the node's Type are not reflected.
        /// </summary>
        private readonly NodeType _nodeType;

        /// <summary>
        /// Display classification used only to pick an icon. Each value combines kind, deleted
        /// state, emptiness, embedding and link.
        /// </summary>
        private enum FilesystemTypes 
        {
            FileSystem, 
            File, FileDeleted, FileEmpty, FileEmptyDeleted, FileEmbedded, FileEmbeddedDeleted, FileEmbedding, FileEmbeddingDeleted, 
            LinkUnknown, LinkFile, LinkFileDeleted, LinkFileDeletedEmpty, LinkFileEmpty, 
            Directory, DirectoryDeleted,
            LinkDirectory, LinkDirectoryDeleted,
            Unknown
        }
        
        /// <summary>
        /// Format strings loaded once per type; GetToolTip formats each with a single argument.
        /// </summary>
        private static readonly string NodeSizeResource = ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeNodeSize");
        private static readonly string NodeCreationResource = ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeCreation");
        private static readonly string NodeModifiedResource = ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeLastModify");
        private static readonly string NodeAccessedResource = ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeLastAccess");
        

        public FileSystemNode(Guid projectId, Node node, BaseNode parent)
            : base(projectId, node, parent, node.Name)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            Id = node.Id;
            // Sorting and the child collection must be set before BuildNodes, which reads
            // Collection.
            KeepNodesSorted = true;
            Collection = node.Children;
            IsCountVisible = false;

            ToolTip = GetToolTip();
            _nodeType = node.Type;
            Image = GetNodeImage(node);

            // Builds children eagerly: each child's constructor builds its own children, so the
            // whole subtree exists once this returns.
            BuildNodes();
        }

        /// <summary>
        /// True for everything except the file system root and nodes whose Type is exactly
        /// Directory. A Type that combines Directory with other flags counts as openable.
        /// </summary>
        public override bool CanBeOpened
        {
            get
            {
                var node = (Node)Data;
                return !(Data is FileSystem) && node.Type != NodeType.Directory;
            }
        }


        public Node DataNode
        {
            get { return Data as Node; }
        }

        public bool IsDeleted
        {
            get { return DataNode.Deleted == DeletedState.Deleted; }
        }

        public bool IsLink
        {
            get { return Data is Link; }
        }

        /// <summary>
        /// Always reported as non-empty, whatever children exist.
        /// </summary>
        public override bool IsEmpty
        {
            get { return false; }
        }



        /// <summary>
        /// Any property change on the data node refreshes both title and tooltip, whichever
        /// property changed.
        /// </summary>
        protected override void OnDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Title = ((Node)Data).Name;
            ToolTip = GetToolTip();
        }

        /// <summary>
        /// Wraps the existing children, then sorts once and refreshes the empty state. With a null
        /// Collection, only the sort and refresh run.
        /// </summary>
        protected void BuildNodes()
        {
            if (Collection != null)
            {
                for (int i = 0; i < Collection.Count; i++)
                    OnAddItem(Collection[i]);
            }
            SortNodes(null);
            RefreshIsEmpty();
        }

        private string GetToolTip()
        {
            // Directories and the file system root get no tooltip.
            if (!CanBeOpened)
                return null;

            var node = (Node) Data;

            var result = new StringBuilder();
            result.AppendLine(Title);
            result.AppendLine(string.Format(NodeSizeResource, node.Size));
            if (node.CreationTime != null)
                result.AppendLine(string.Format(NodeCreationResource, node.CreationTime));

            if (node.ModifyTime != null)
                result.AppendLine(string.Format(NodeModifiedResource, node.ModifyTime));

            if (node.AccessTime != null)
                result.AppendLine(string.Format(NodeAccessedResource, node.AccessTime));
            // Trim drops the trailing line break left by AppendLine.
            return result.ToString().Trim();
        }

        /// <summary>
        /// Turns a link target's classification into its link variant. Embedded, embedding,
        /// LinkUnknown and other values pass through unchanged, so a link to an embedded file gets
        /// the embedded-file icon.
        /// </summary>
        private static FilesystemTypes AddLinkToFileType( FilesystemTypes t )
        {
            switch ( t )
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
                    return FilesystemTypes.LinkDirectoryDeleted;
                default: return t;
            }
        }

        private static FilesystemTypes GetNodeType( Node node, HashSet<Node> usedNodes = null ) {
            var isNodeFileSystem = node as FileSystem;
            if ( isNodeFileSystem != null )
                return FilesystemTypes.FileSystem;
            var isDeleted = node.Deleted == DeletedState.Deleted;
            // File is tested as a flag, so combined types still count as files. Within files,
            // empty data beats children, and children beat the Embedded flag. Example: a deleted
            // file with zero-length Data and two children is FileEmptyDeleted.
            if (( node.Type & NodeType.File ) == NodeType.File ) {
                if ( node.Data == null || node.Data.Length == 0 )
                    return isDeleted ? FilesystemTypes.FileEmptyDeleted : FilesystemTypes.FileEmpty;
                if ( node.Children.Count != 0 )
                    return isDeleted ? FilesystemTypes.FileEmbeddedDeleted : FilesystemTypes.FileEmbedded;
                if ( ( node.Type & NodeType.Embedded ) == NodeType.Embedded )
                    return isDeleted ? FilesystemTypes.FileEmbeddingDeleted : FilesystemTypes.FileEmbedding;
                return isDeleted ? FilesystemTypes.FileDeleted : FilesystemTypes.File;
            }
            // Directory needs an exact Type match, unlike File.
            if ( node.Type == NodeType.Directory )
                return isDeleted ? FilesystemTypes.DirectoryDeleted : FilesystemTypes.Directory;
            var isNodeLink = node as Link;
            if ( isNodeLink != null ) 
            {
                // The visited set is created at the first link of a chain, seeded with that link,
                // and passed down the recursion.
                if ( usedNodes == null )
                    usedNodes = new HashSet<Node> { node };
                var link = isNodeLink;
                if ( !string.IsNullOrEmpty( link.LinkPath ) ) 
                {
                    try {
                        var linkNode = link.GetNode();
                        if ( linkNode != null ) {
                            // Example: A links to B and B links to A. The set starts as {A}, then
                            // B is added and classified. B's target A is already in the set, so
                            // LinkUnknown is returned, and the outer AddLinkToFileType leaves
                            // LinkUnknown unchanged.
                            if ( usedNodes.Contains( linkNode ) ) {
                                ServiceLog.Warning( "Circular Symbolic-Links, see node: '{0}'", node.AbsolutePath );
                                return FilesystemTypes.LinkUnknown;
                            }
                            usedNodes.Add( linkNode );
                            return AddLinkToFileType( GetNodeType( linkNode, usedNodes ) );
                        }
                    } catch ( Exception ex ) {
                        ServiceLog.Warning( "Failed to find file link: {0}, Error; {1}", node.Name, ex );
                    }
                }
            }
            // Reached for unresolved links and anything unmatched. Only an exact Link type gives
            // LinkUnknown, so a Link object with another Type value ends up as Unknown.
            return node.Type == NodeType.Link
                    ? FilesystemTypes.LinkUnknown
                    : FilesystemTypes.Unknown;
        }


        /// <summary>
        /// Every FilesystemTypes member has a case, so the default throws only for a member added
        /// without one.
        /// </summary>
        private static string GetNodeImage(Node node)
        {
            var type = GetNodeType(node);
            switch ( type ) 
            {
                case FilesystemTypes.FileSystem:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/FileSystem.png";
                case FilesystemTypes.File:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/File.png";
                case FilesystemTypes.FileDeleted:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/FileDeleted.png";
                case FilesystemTypes.FileEmpty:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/FileEmpty.png";
                case FilesystemTypes.FileEmptyDeleted:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/FileDeletedEmpty.png";
                case FilesystemTypes.FileEmbedded:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/FileEmbedded.png";
                case FilesystemTypes.FileEmbeddedDeleted:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/FileEmbeddedDeleted.png";
                case FilesystemTypes.FileEmbedding:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/FileEmbedding.png";
                case FilesystemTypes.FileEmbeddingDeleted:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/FileEmbeddingDeleted.png";

                case FilesystemTypes.LinkUnknown:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/LinkUnknown.png";
                case FilesystemTypes.LinkFile:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/FileLink.png";
                case FilesystemTypes.LinkFileDeleted:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/FileLinkDeleted.png";
                case FilesystemTypes.LinkFileDeletedEmpty:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/FileDeletedEmptyLink.png";
                case FilesystemTypes.LinkFileEmpty:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/FileLinkEmpty.png";

                case FilesystemTypes.Directory:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/Directory.png";
                case FilesystemTypes.DirectoryDeleted:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/DirectoryDeleted.png";
                case FilesystemTypes.LinkDirectory:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/DirectoryLink.png";
                case FilesystemTypes.LinkDirectoryDeleted:
                    return "pack://application:,,,/Presentation;component/Resources/Images/Tree/DirectoryDeletedLink.png";
                case FilesystemTypes.Unknown:
                    // Unknown uses the UnknownImage value instead of its own pack URI.
                    return UnknownImage;
                default: 
                    throw new ArgumentOutOfRangeException( string.Format( "Unknown type: {0}", type ) );
            }
        }


        /// <summary>
        /// Each added data item becomes a child view model under this node, with the same project.
        /// </summary>
        protected override bool OnAddItem(object newItem)
        {
            Nodes.Add(new FileSystemNode(ProjectId, (Node) newItem, this));
            return true;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            return NodeController.GetDataContents(Data as Node, displayMethod);
        }

        /// <summary>
        /// Both arguments must be FileSystemNode. Nodes are ordered by the numeric NodeType
        /// captured at construction; equal types fall back to base.Compare.
        /// </summary>
        public override int Compare(ITreeNode x, ITreeNode y)
        {
            var xFs = x as FileSystemNode;
            var yFs = y as FileSystemNode;

            var ret = (int) xFs._nodeType - (int) yFs._nodeType;
            if (ret != 0)
                return ret;
            return base.Compare(x, y);
        }

        /// <summary>
        /// Only nodes whose Type is exactly File or Directory change the menu here; other types
        /// leave MenuItems untouched.
        /// </summary>
        protected override void RefreshMenuItems()
        {
            MenuItems.BeginBulkOperation();
            switch (_nodeType)
            {
                case NodeType.File:
                    // Files keep the base items and add copy path and save as.
                    base.RefreshMenuItems();

                    MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeCopyPath"),
                                                                    CopyPath));
                    MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("GlobalSaveAs"),
                                                                                        SaveAs, new Uri("pack://application:,,,/Presentation;component/Resources/dumpFS.png")));
                    // Dump and zip entries appear only when the node has child tree nodes.
                    if (Nodes.Count > 0)
                    {
                        MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump"),
                                                                        Dump, new Uri("pack://application:,,,/Presentation;component/Resources/dumpFS.png")));

                        MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeSaveToZip"),
                                                                                                            Zip));
                    }
                    break;
                case NodeType.Directory:
                    // Directories drop the base items and offer copy path, plus dump and zip when
                    // they have children.
                    MenuItems.Clear();
                    MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeCopyPath"),
                                                                                                    CopyPath));


                    if (Nodes.Count > 0)
                    {
                        MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump"),
                                                                        Dump, new Uri("pack://application:,,,/Presentation;component/Resources/dumpFS.png")));

                        MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeSaveToZip"),
                                                                                                            Zip));
                    }
                    break;
            }
            MenuItems.EndBulkOperation();
        }

        private void CopyPath()
        {
            try
            {
                // Copies the node's AbsolutePath. Any exception from the clipboard is swallowed,
                // so a failed copy is silent.
                System.Windows.Clipboard.SetText(((Node) Data).AbsolutePath);
            }
            catch (Exception)
            {}
        }

        private void Dump()
        {
            Dump(false);
        }

        private void Zip()
        {
            Dump(true);
        }

        private void SaveAs()
        {
            // Writes only this node, through DumpSingleNode, for the owning project.
            FileSystemDumpService.DumpSingleNode(DataNode, ProjectService.GetProject(ProjectId));
        }

        private void Dump(bool zip)
        {
            // Wraps this node's children in a new directory Node named after Title, so the dump
            // covers the children rather than this node. The zip flag is passed straight to the
            // dump service.
            var FSOStatus = new Node(Title, NodeType.Directory);
            FSOStatus.Children.AddRange(Collection as IEnumerable<Node>);

            FileSystemDumpService.Dump(FSOStatus, zip, ProjectService.GetProject(ProjectId));
        }
    }
}
