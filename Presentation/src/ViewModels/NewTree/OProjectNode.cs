/*
 * Root tree node for an open project. The constructor builds the fixed children, sets the title
 * from the project name and selects the node. Only then does it publish the tree-root-created
 * event, so subscribers receive a fully built node. Any property change on the project refreshes
 * the title. GetCategoryNodes gathers categorized nodes from the first two levels, and the context
 * menu adds Close after the base items.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Common.Resources;
using Data;
using Data.Analytics;
using Infrastructure;
using Infrastructure.Events.Tree;
using Infrastructure.Interfaces.Tree;
using Presentation.ViewModels.Tree;
using Presentation.Workspace.Command;
using WPFComponents.ViewModels;

namespace Presentation.ViewModels.NewTree
{
    public class OProjectNode : BaseRootNode
    {
        public OProjectNode(ProjectState project) : base(project.Guid, project, null, @"pack://application:,,,/Presentation;component/Resources/Images/Tree/Project.png")
        {
            IsExpanded = true;
            BuildBasicNodes();
            RefreshTitle();
            IsSelected = true;

            // Any changed property, not only the name, triggers RefreshTitle; the subscription
            // also keeps this node referenced by the project.
            project.PropertyChanged += Project_PropertyChanged;
            EventAggregator.GetEvent<MainTreeRootCreatedEvent>().Publish(new TreeEventArgs(this));
        }

        public override bool CanBeOpened { get { return false; } }

        public override bool IsEmpty { get { return false; } }

        public ProjectState Project
        {
            get { return Data as ProjectState; }
        }

        private void BuildBasicNodes()
        {
            ProjectState project = Project;

            Nodes.Add(new CategoryDumpNode(project, this));
            Nodes.Add(new AnalyzedDataNode(project.DataStore.Models, this));
            Nodes.Add(new DataFilesNode(project.DataStore, this));
            Nodes.Add(new AnalyticsNode(project, this));
            Nodes.Add(new Category1Node(project, this));
            Nodes.Add(new Category2Node(project, this));
            Nodes.Add(new CategoryReportsNode(project, this));
        }

        #region Menus

        protected override void RefreshMenuItems()
        {
            // The bulk operation wraps both the base items and Close, so the menu collection is
            // updated as one batch.
            MenuItems.BeginBulkOperation();

            base.RefreshMenuItems();

            MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("GlobalClose"), CloseProject));

            MenuItems.EndBulkOperation();
        }

        static void CloseProject()
        {
            var closeCommand = new CloseProjectCommand();
            closeCommand.Run();
        }

        #endregion

        private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshTitle();
        }

        private void RefreshTitle()
        {
            Title = Project.Name;
        }

        #region Overrides - ITargetedNode

        public override IList<ITreeNode> GetCategoryNodes()
        {
            List<ITreeNode> nodes = new List<ITreeNode>();

            foreach (ITreeNode treeNode in Nodes)
            {
                // A direct child with a category is taken as is. A child without one is treated as
                // a grouping, and its own children are checked, but no deeper. For example, an
                // uncategorized child holding two categorized nodes contributes those two.
                if (treeNode.NodeCategory != TreeNodeCategories.None)
                    nodes.Add(treeNode);
                else
                {
                    foreach (ITreeNode childNode in treeNode.Nodes)
                        if (childNode.NodeCategory != TreeNodeCategories.None)
                            nodes.Add(childNode);
                }
            }

            return nodes;
        }

        #endregion
    }
}
