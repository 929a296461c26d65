using System.ComponentModel;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Data;
using Infrastructure.Interfaces;
using Infrastructure.Interfaces.Data;
using Logic.Services.Project;
using Data.Store;
using Services.Application;
using WPFComponents.Utils.MVVM;
using WPFComponents.Workspace.Command;


namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// Root tree node of a project; builds the fixed set of child category nodes.
    /// </summary>
    public class ProjectNode : BaseRootNode
    {
        public ProjectNode(ProjectState project)
            : base(project.Guid, project, null,
            "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Project.png")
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

            // Manual evidence nodes, one per kind of evidence the project holds //
            foreach (var evidence in project.DataStore.ManualEvidence)
            {
                if (evidence.Value.Count > 0)
                {
                    Nodes.Add(new ManualEvidenceMainNode(project, this, evidence.Key));
                }
            }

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
                Nodes.Add(new HexBookmarksNode(project, this));
            }

            // Entity Bookmarks Node //
            Nodes.Add(new EntityBookmarksNode(project.Guid, project.EntityBookmarks, this));

            // ProjectReport Node //
            Nodes.Add(new ReportsNode(project, this));
        }

        /// <summary>
        /// The close item comes after the base items.
        /// </summary>
        protected override void OnRefreshMenuItems()
        {
            base.OnRefreshMenuItems();

            MenuItems.Add(new ContextMenuItemVM(ResourceService.GetString("GlobalClose"),
                new ActionCommand(CloseProjectCommandExecute), null));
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
    }
}
