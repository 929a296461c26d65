/*
 * Mirrors another ProjectNode in the tree. At construction it takes the base node's text and a
 * link variant of its type, then follows the base node's rename and type-change events to keep
 * both in step and to re-place itself. When the base node is removed, all three handlers are
 * detached and the link stops tracking. Opening does nothing and the context menu is left
 * unchanged.
 */
using System.Windows.Forms;
using Common.Resources;

namespace Presentation.ProjectTree
{
    /// <summary>
    /// Class to break ownership hierarchy of ProjectNodes and ITreeNodes
    /// </summary>
    class ProjectLink : ProjectNode
    {
        private static readonly string MENU_GOTO_FILE = ResourceService.GetString("ClientProjectTreeProjectDataFileGoToFile");

        /// <summary>
        /// These subscriptions let the base node hold a reference to this link until
        /// OnBaseNodeRemoved detaches them.
        /// </summary>
        public ProjectLink(ProjectNode node)
            : base(GetNodeType(node.Type), node.Text)
        {
            BaseNode = node;
            BaseNode.Removed += OnBaseNodeRemoved;
            BaseNode.Renamed += OnBaseNodeRenamed;
            BaseNode.TypeChanged += OnBaseNodeTypeChanged;
        }

        internal override void OnOpen()
        {
        }

        private void OnBaseNodeRemoved(ProjectNode sender)
        {
            BaseNode.Removed -= OnBaseNodeRemoved;
            BaseNode.Renamed -= OnBaseNodeRenamed;
            BaseNode.TypeChanged -= OnBaseNodeTypeChanged;
        }

        private void OnBaseNodeRenamed(ProjectNode sender)
        {
            Text = BaseNode.Text;
            // Text is updated first so that the relocation sees the new name.
            ProjectTreeUtil.RelocateNode(this);
        }

        private void OnBaseNodeTypeChanged(ProjectNode sender)
        {
            Type = GetNodeType(BaseNode.Type);
            ProjectTreeUtil.RelocateNode(this);
        }

        /// <summary>
        /// Intact files and directories become their Link variants, and a deleted directory becomes
        /// LinkDirectoryDeleted. Deleted files keep their own FileDeleted types. Any other type,
        /// including one that is already a link type, passes through unchanged. For example,
        /// FileIntactEmpty gives LinkFileIntactEmpty.
        /// </summary>
        private static ProjectNodeType GetNodeType(ProjectNodeType baseType)
        {
            switch (baseType)
            {
                case ProjectNodeType.FileIntact:
                    return ProjectNodeType.LinkFileIntact;
                case ProjectNodeType.FileIntactEmpty:
                    return ProjectNodeType.LinkFileIntactEmpty;
                case ProjectNodeType.FileDeleted:
                    return ProjectNodeType.FileDeleted;
                case ProjectNodeType.FileDeletedEmpty:
                    return ProjectNodeType.FileDeletedEmpty;
                case ProjectNodeType.DirectoryIntact:
                    return ProjectNodeType.LinkDirectoryIntact;
                case ProjectNodeType.DirectoryDeleted:
                    return ProjectNodeType.LinkDirectoryDeleted;
                default:
                    return baseType;
            }
        }

        protected override void ModifyContextMenu(ContextMenu contextMenu)
        {
        }

        internal override bool CanOpen
        {
            get { return true; }
        }

        public ProjectNode BaseNode { get; private set; }
    }
}
