/*
 * Wraps one file-system Node as a tree node and keeps its kind, caption and tooltip in step with
 * that node. GetNodeType classifies file systems, files, folders and links, and follows link
 * targets recursively. Property and metadata change events refresh the caption, kind and tooltip.
 * Changes to the child collection re-evaluate the kind of files. The context menu offers copying
 * the path, saving a file, and dumping a folder or a file with children to disk or to a zip, all
 * through FileSystemDumpService.
 */
using Data.Files;
using Data.Tags;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Collections.Specialized;
using WPFComponents.Services.FileSystemDump;
using System.ComponentModel;
using WPFComponents.DataControllers;
using Services.Logger;
using Common.Resources;

namespace WPFComponents.ProjectTree
{
    internal class ProjectFileSystemNode : ProjectCollectionNode<ProjectFileSystemNode, Node>
    {
        /// <summary>
        /// These labels are resolved once, when the type is first used, so a later language change
        /// does not update them.
        /// </summary>
        private static readonly string DUMP_MENU_OPTION = ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeDump");
        private static readonly string COPY_PATH_MENU_OPTION = ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeCopyPath");
        private static readonly string SAVE_AS_OPTION = ResourceService.GetString("GlobalSaveAs");
        private static readonly string SAVE_AS_ZIP_OPTION = ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeSaveToZip");

        private static readonly string NodeSizeResource = ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeNodeSize");
        private static readonly string NodeCreationResource = ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeCreation");
        private static readonly string NodeModifiedResource = ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeLastModify");
        private static readonly string NodeAccessedResource = ResourceService.GetString("PresentationProjectTreeProjectFileSystemNodeLastAccess");

        #region Constructors

        /// <summary>
        /// The handlers attached here are detached in OnRemove. The tooltip is computed last
        /// because it reads Node.
        /// </summary>
        public ProjectFileSystemNode(Node node)
            : base(node.Children, GetNodeType(node), node.Name, false)
        {
            Node = node;
            Node.PropertyChanged += OnPropertyChanged;
            Node.MetaData.PropertyChanged += OnMetaDataPropertyChanged;
            Collection.CollectionChanged += FileNodesCollectionChanged;
            ToolTipText = GetToolTipText();
        }

        private void FileNodesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ChildNodesChanged();
        }

        #endregion

        #region Public Fields

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            return NodeController.GetDataContents(Node, displayMethod);
        }

        #endregion

        #region Private Data

        private string GetToolTipText()
        {
            // The bit test means any type that carries the File flag, such as an embedded file,
            // gets a tooltip. Folders and other kinds get an empty one.
            if ((Node.Type & NodeType.File) != NodeType.File)
                return string.Empty;

            var toolTipText = new StringBuilder();
            toolTipText.AppendLine(Node.Name);
            toolTipText.AppendLine(string.Format(NodeSizeResource, Node.Size));
            if (Node.CreationTime != null)
            {
                toolTipText.AppendLine(string.Format(NodeCreationResource, Node.CreationTime));
            }
            if (Node.ModifyTime != null)
            {
                toolTipText.AppendLine(string.Format(NodeModifiedResource, Node.ModifyTime));
            }
            if (Node.AccessTime != null)
            {
                toolTipText.AppendLine(string.Format(NodeAccessedResource, Node.AccessTime));
            }

            // Trim removes the line break left by the last AppendLine. Example: a file "a.txt"
            // with only a modify time yields three lines: name, size and modified.
            return toolTipText.ToString().Trim();
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var ownerNode = sender as Node;
            if (ownerNode != null)
            {
                switch (e.PropertyName)
                {
                    // A rename updates Text first, so relocation and the name-change notification
                    // both see the new caption.
                    case "Name":
                        Text = ownerNode.Name;
                        ProjectTreeUtil.RelocateNode(this);
                        OnNameChange();
                        break;

                    case "Type":
                    case "Deleted":
                    case "Data":
                        var nodeType = GetNodeType(ownerNode);
                        // Type is assigned only when the computed kind differs, so property
                        // changes that leave the kind as it was cause no update.
                        if (nodeType != Type)
                            Type = nodeType;
                        break;
                }
            }

            // The tooltip is rebuilt on every property change, including when the sender is not a
            // Node or the property is not one handled above.
            ToolTipText = GetToolTipText();
        }

        private void OnMetaDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ToolTipText = GetToolTipText();
        }

        /// <summary>
        /// usedNodes holds the nodes already visited while following links. Callers leave it null,
        /// and the first link call seeds it with the link itself.
        /// </summary>
        private static ProjectNodeType GetNodeType(Node node, HashSet<Node> usedNodes = null)
        {
            var fileSystem = node as FileSystem;
            if (fileSystem != null)
                return ProjectNodeType.FileSystem;

            var isDeleted = node.Deleted == DeletedState.Deleted;

            if ((node.Type & NodeType.File) == NodeType.File)
            {
                // Order matters here. A file with no data counts as empty even if it has children,
                // and a file with children counts as embedding even if it is itself embedded.
                // Example: a deleted file with Data null and two children gives FileDeletedEmpty.
                if (node.Data == null || node.Data.Length == 0)
                {
                    return isDeleted ? ProjectNodeType.FileDeletedEmpty : ProjectNodeType.FileIntactEmpty;
                }
                if (node.Children.Count != 0)
                {
                    return isDeleted ? ProjectNodeType.FileEmbeddingDeleted : ProjectNodeType.FileEmbedding;
                }
                if ((node.Type & NodeType.Embedded) == NodeType.Embedded)
                {
                    return isDeleted ? ProjectNodeType.FileEmbeddedDeleted : ProjectNodeType.FileEmbedded;
                }

                return isDeleted ? ProjectNodeType.FileDeleted : ProjectNodeType.FileIntact;
            }

            // Folders need the exact Folder type; a type with any extra flag falls through to the
            // link and unknown checks.
            if (node.Type == NodeType.Folder)
            {
                return isDeleted ? ProjectNodeType.DirectoryDeleted : ProjectNodeType.DirectoryIntact;
            }

            var link = node as Link;
            if (link != null)
            {
                if (usedNodes == null)
                    usedNodes = new HashSet<Node> { node };
                if (!string.IsNullOrEmpty(link.LinkPath))
                {
                    try
                    {
                        // Resolving a target may throw. Any exception is swallowed, and
                        // classification falls through to the Symlink test below.
                        Node linkedNode = link.GetNode();

                        if (linkedNode != null)
                        {
                            // A target that was already seen means the links form a cycle, which
                            // ends the recursion with LinkUnknown. Example: A links to B and B
                            // links back to A.
                            if (usedNodes.Contains(linkedNode))
                            {
                                ServiceLog.Warning("Circular Symbolic-Links, see node: '{0}'", node.AbsolutePath);
                                return ProjectNodeType.LinkUnknown;
                            }

                            usedNodes.Add(linkedNode);
                            // Example: A links to B, which links to an intact file. The inner call
                            // returns LinkFileIntact, and the outer AddLinkToFileType leaves it as
                            // it is because it is not in its table.
                            return AddLinkToFileType(GetNodeType(linkedNode, usedNodes));
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // Reached for links whose path is empty, whose target is null or could not be
            // resolved, and for nodes that are not Link objects.
            if (node.Type == NodeType.Symlink)
            {
                return ProjectNodeType.LinkUnknown;
            }

            return ProjectNodeType.Unknown;
        }

        /// <summary>
        /// Only the six intact or deleted file and directory kinds have link variants. Embedded,
        /// embedding, link and other kinds are returned as given.
        /// </summary>
        private static ProjectNodeType AddLinkToFileType(ProjectNodeType t)
        {
            switch (t)
            {
                case ProjectNodeType.FileIntact:
                    return ProjectNodeType.LinkFileIntact;
                case ProjectNodeType.FileIntactEmpty:
                    return ProjectNodeType.LinkFileIntactEmpty;
                case ProjectNodeType.FileDeleted:
                    return ProjectNodeType.LinkFileDeleted;
                case ProjectNodeType.FileDeletedEmpty:
                    return ProjectNodeType.LinkFileDeletedEmpty;
                case ProjectNodeType.DirectoryIntact:
                    return ProjectNodeType.LinkDirectoryIntact;
                case ProjectNodeType.DirectoryDeleted:
                    return ProjectNodeType.LinkDirectoryDeleted;
            }
            return t;
        }

        protected override bool RemoveFilter(ProjectFileSystemNode fileSystemNode, Node node)
        {
            // Used to find the wrapper that belongs to a removed Node: a wrapper matches when it
            // holds that node.
            return fileSystemNode.Node == node;
        }

        #endregion

        #region Protected

        protected override void ModifyContextMenu(ContextMenu contextMenu)
        {
            contextMenu.MenuItems.Add(COPY_PATH_MENU_OPTION, CopyPath);

            // These tests use exact equality, so a type with extra flags gets neither the folder
            // entries nor the file entries, only the copy-path entry.
            if (Node.Type == NodeType.Folder)
            {
                contextMenu.MenuItems.Add(DUMP_MENU_OPTION, DumpFS);
                contextMenu.MenuItems.Add(SAVE_AS_ZIP_OPTION, DumpFStoZIP);
            }

            if (Node.Type == NodeType.File)
            {
                contextMenu.MenuItems.Add(SAVE_AS_OPTION, SaveNodeAs);

                // A file with child nodes can also be dumped with its children, in the same way as
                // a folder.
                if (Node.Children.Count != 0)
                {
                    contextMenu.MenuItems.Add(DUMP_MENU_OPTION, DumpFS);
                    contextMenu.MenuItems.Add(SAVE_AS_ZIP_OPTION, DumpFStoZIP);
                }
            }
        }

        #endregion

        #region Internal

        internal override void OnRemove()
        {
            Node.PropertyChanged -= OnPropertyChanged;
            Node.MetaData.PropertyChanged -= OnMetaDataPropertyChanged;
            base.OnRemove();
        }

        #endregion

        #region Overrides

        internal override bool CanOpen
        {
            get
            {
                // Anything but an exact folder can be opened, including links and files with extra
                // type flags.
                return Node.Type != NodeType.Folder;
            }
        }

        public Node Node { get; private set; }
        public override Guid Guid 
        {
            get
            {
                return Node.Guid;
            }
        }
        #endregion

        private void DumpFS(object sender, EventArgs e)
        {
            // The second argument chooses a plain dump (false) or a zip (true). The project state
            // is reached through the node's file system and data store.
            FileSystemDumpService.Dump(Node, false, Node.FileSystem.DataStore.ProjectState);
        }

        private void DumpFStoZIP(object sender, EventArgs e)
        {
            FileSystemDumpService.Dump(Node, true, Node.FileSystem.DataStore.ProjectState);
        }

        private void SaveNodeAs(object sender, EventArgs e)
        {
            FileSystemDumpService.DumpSingleNode(Node, Node.FileSystem.DataStore.ProjectState);
        }

        private void CopyPath(object sender, EventArgs e)
        {
            try
            {
                // Clipboard.SetText can throw, for example when another process holds the
                // clipboard or the path is empty. Any exception is ignored, so the action ends
                // quietly.
                Clipboard.SetText(Node.AbsolutePath);
            }
            catch (Exception)
            {
            }
        }

        public override void ChildNodesChanged()
        {
            base.ChildNodesChanged();
            // Only files are re-evaluated, because whether a file has children decides between
            // embedding and the other file kinds. Here Type is assigned even when it is unchanged.
            if (Node != null && ((Node.Type & NodeType.File) == NodeType.File))
            {
                Type = GetNodeType(Node);
            }
        }
    }
}
