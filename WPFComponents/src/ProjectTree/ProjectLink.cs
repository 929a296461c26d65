/*
 * Tree node that mirrors another ProjectNode. It copies the base node's caption and derives its
 * kind from the base kind. It follows the base node's renames and kind changes and relocates
 * itself after each one. It stops listening once the base node reports removal. It can always be
 * opened and adds nothing to the context menu.
 */
using Data;
using Logic.Services.Project;
using System;
using System.Text;
using System.Windows.Forms;

namespace WPFComponents.ProjectTree
{
    internal class ProjectLink : ProjectNode
    {
        private static readonly string MENU_GOTO_FILE = Common.Resources.ResourceService.GetString("ClientProjectTreeProjectDataFileGoToFile");
        public ProjectNode BaseNode
        {
            get;
            private set;
        }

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

        /// <summary>
        /// This handler only drops the three subscriptions; it does not change this link node
        /// itself.
        /// </summary>
        void OnBaseNodeRemoved(ProjectNode sender)
        {
            BaseNode.Removed -= OnBaseNodeRemoved;
            BaseNode.Renamed -= OnBaseNodeRenamed;
            BaseNode.TypeChanged -= OnBaseNodeTypeChanged;
        }

        void OnBaseNodeRenamed(ProjectNode sender)
        {
            Text = BaseNode.Text;
            ProjectTreeUtil.RelocateNode(this);
        }

        void OnBaseNodeTypeChanged(ProjectNode sender)
        {
            Type = GetNodeType(BaseNode.Type);
            ProjectTreeUtil.RelocateNode(this);
        }

        /// <summary>
        /// Intact files, including empty ones, and directories map to their link kinds; every other
        /// kind comes back unchanged.
        /// </summary>
        static ProjectNodeType GetNodeType(ProjectNodeType baseType)
        {
            switch(baseType)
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
            get
            {
                return true;
            }
        }
    }
}
