using System.ComponentModel;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Data;
using Infrastructure.Interfaces;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Models;
using Logic.Services.Project;
using Presentation.Services;
using Presentation.Workspace.Command;
using Services.Application;
using WPFComponents;
using WPFComponents.Command;
using WPFComponents.Utils.MVVM;
using WPFComponents.ViewModels;


namespace Presentation.ViewModels.Tree
{
    /// <summary>
    /// Root tree node of a project; builds the fixed set of child category nodes.
    /// </summary>
    public class ProjectNode : BaseRootNode
    {
        public ProjectNode(ProjectState project)
            : base(project.Guid, project, null,
            "pack://application:,,,/Presentation;component/Resources/Images/Tree/Project.png")
        {
            // The title follows project property changes; the handler stays attached for the
            // project's lifetime.
            project.PropertyChanged += Project_PropertyChanged;
            IsExpanded = true;
            BuildNodes();
            RefreshTitle();
        }

        public override bool CanBeOpened
        {
            get { return false; }
        }

        public override bool IsEmpty
        {
            get { return false; }
        }

        public ProjectState Project
        {
            get { return Data as ProjectState; }
        }

        private void BuildNodes()
        {
            // Child order here is the order shown in the tree.
            BuildRealseNodes();
        }

        private void BuildRealseNodes()
        {
            var project = Project;

            // Summary node //
            Nodes.Add(new ExtractionSummaryNode(project, this));

            // Device Information
            Nodes.Add(new DeviceInfoNode(ProjectId, project.DataStore.DeviceInfo, this));

            // If this version thats contains Phyisical node
            if (ServiceManager.Get<ILicenseService>().IsFeatureAllowed("PhysicalTreeNode"))
            {
                // Images Node //
                Nodes.Add(new ImagesNode(ProjectId, project.DataStore.Images, this));

                // Memory Ranges Node //
                Nodes.Add(new MemoryRangesNode(ProjectId, project.DataStore.MemoryRanges, this));

                // File Systems Node
                Nodes.Add(new FileSystemsNode(ProjectId, project.DataStore.FileSystems, this));
            }

            // Analyzed Dats Node
            Nodes.Add(new AnalyzedDataNode(project.DataStore.Models, this));

            // Data Files Node
            Nodes.Add(new DataFilesNode(project.DataStore, this));

            // Carving Node //
            Nodes.Add(new CarvingNode(project, this));

            // Tags Node //
            Nodes.Add(new TagsNode(ProjectId, this));

            // Timeline Node //
            Nodes.Add(new TimeLineNode(project.DataStore.Models, this));

            //if not ufed reader
            if (!ServiceManager.Get<ApplicationService>().IsUFEDReader)
            {
                // Watch Lists Node //
                Nodes.Add(new WatchListsNode(project, this));

                // Malware Node //
                Nodes.Add(new MalwareNode(project, this));

                // Analytics Node //
                Nodes.Add(new AnalyticsNode(project, this));
            }


            // If this version thats contains Phyisical node
            if (ServiceManager.Get<ILicenseService>().IsFeatureAllowed("PhysicalTreeNode"))
            {
                // Bookmarks Node //
                Nodes.Add(new BookmarksNode(project, this));
            }

            // Entity Bookmarks Node //
            Nodes.Add(new EntityBookmarksNode(project.Guid, project.EntityBookmarks, this));

            // ProjectReport Node //
            Nodes.Add(new ReportsNode(project, this));
        }

        /// <summary>
        /// Bulk operation brackets the changes so the menu updates once after the close item is
        /// added.
        /// </summary>
        protected override void RefreshMenuItems()
        {
            MenuItems.BeginBulkOperation();

            base.RefreshMenuItems();

            MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("GlobalClose"),
                new ActionCommand(CloseProjectCommandExecute), null));

            MenuItems.EndBulkOperation();
        }

        private static void CloseProjectCommandExecute()
        {
            var command = new CloseProjectCommand();
            command.Run();
        }

        private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshTitle();
        }

        private void RefreshTitle()
        {
            Title = Project.Name;
        }

        public override System.Collections.Generic.IList<Infrastructure.Interfaces.Tree.ITreeNode> GetCategoryNodes()
        {
            var nodes = new System.Collections.Generic.List<Infrastructure.Interfaces.Tree.ITreeNode>();
            foreach (var node in Nodes)
            {
                // Nodes with no category are left out of the category list.
                if (node.NodeCategory != Infrastructure.TreeNodeCategories.None)
                    nodes.Add(node);
            }

            return nodes;
        }
    }
}
