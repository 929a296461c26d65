/*
 * Provides a tree entry that starts report creation, enabled only while its project is loaded and
 * no carver blocks it. The constructor subscribes to project and carving service events and starts
 * disabled. Each handler ignores events whose project Guid differs from ProjectId. Adding an image
 * or string carver disables the entry, removing one re-enables it only when
 * CarvingService.CarverExists reports none for the project, and loading the project enables it.
 * All six subscriptions are dropped when the matching project starts closing, so the node stops
 * reacting after that.
 */
using Logic.Services.Carving;
using Logic.Services.Project;
using Presentation.Commands;
using Presentation.ViewModels.Tree;
using Common.Resources;
using Data;
using Infrastructure.Events.Project;

namespace Presentation.ViewModels.NewTree
{
    public class AddReportNode : BaseNode
    {
        public AddReportNode(ProjectState project, BaseNode parent)
            : base(project.Guid, project, parent, ResourceService.GetString("ClientDataDisplayReportDisplayNewReport"), null)
        {
            ProjectService.ProjectClosing += ProjectServiceProjectClosing;
            ProjectService.ProjectLoaded += ProjectServiceProjectLoaded;
            CarvingService.ImageCarverAdded += CarvingServiceImageCarverAdded;
            CarvingService.StringCarverAdded += CarvingServiceStringCarverAdded;
            CarvingService.ImageCarverRemoved += CarvingServiceImageCarverRemoved;
            CarvingService.StringCarverRemoved += CarvingServiceStringCarverRemoved;
            // Starts disabled and stays so until ProjectLoaded fires for this project.
            SetEnabled(false);
        }

        /// <summary>
        /// Opening follows the enabled state that the event handlers maintain.
        /// </summary>
        public override bool CanBeOpened
        {
            get { return IsEnabled; }
        }

        protected override void OnOpen()
        {
            // Report creation goes through the shared application command, not through anything
            // held on this node.
            ApplicationCommands.CreateReportCommand.Execute(null);
        }

        /// <summary>
        /// Left empty, so this node contributes no menu items.
        /// </summary>
        protected override void RefreshMenuItems()
        {
        }
        private void CarvingServiceStringCarverRemoved(ProjectState projectState, StringsCarver stringsCarver)
        {
            if (ProjectId != projectState.Guid)
            {
                return;
            }

            // If CarverExists still reports a carver for the project after this removal, the node
            // stays disabled.
            SetEnabled(!CarvingService.CarverExists(projectState));
        }

        /// <summary>
        /// Keeps IsEnabled and the icon in step; every handler in this class changes the enabled
        /// state only through here, so the disabled image always matches.
        /// </summary>
        private void SetEnabled(bool isEnabled)
        {
            IsEnabled = isEnabled;
            if (isEnabled)
            {
                Image = "pack://application:,,,/Presentation;component/Resources/Images/AddReport.png";
            }
            else
            {
                Image = "pack://application:,,,/Presentation;component/Resources/Images/AddReportDisabled.png";
            }
            
        }

        private void CarvingServiceImageCarverRemoved(ProjectState projectState, ImagesCarver imageCarver)
        {
            if (ProjectId != projectState.Guid)
            {
                return;
            }

            SetEnabled(!CarvingService.CarverExists(projectState));
        }

        private void CarvingServiceStringCarverAdded(ProjectState projectState, StringsCarver stringsCarver)
        {
            if (ProjectId != projectState.Guid)
            {
                return;
            }

            SetEnabled(false);
        }

        private void CarvingServiceImageCarverAdded(ProjectState projectState, ImagesCarver imageCarver)
        {
            if (ProjectId != projectState.Guid)
            {
                return;
            }

            SetEnabled(false);
        }

        private void ProjectServiceProjectLoaded(object sender, ProjectEventArgs e)
        {
            if (ProjectId != e.ProjectState.Guid)
            {
                return;
            }
            SetEnabled(true);
        }

        private void ProjectServiceProjectClosing(object sender, ProjectEventArgs e)
        {
            if (ProjectId != e.ProjectState.Guid)
            {
                return;
            }
            // Detaching all six handlers stops this node from reacting to later events and removes
            // the services' references to it.
            ProjectService.ProjectClosing -= ProjectServiceProjectClosing;
            ProjectService.ProjectLoaded -= ProjectServiceProjectLoaded;
            CarvingService.ImageCarverAdded -= CarvingServiceImageCarverAdded;
            CarvingService.StringCarverAdded -= CarvingServiceStringCarverAdded;
            CarvingService.ImageCarverRemoved -= CarvingServiceImageCarverRemoved;
            CarvingService.StringCarverRemoved -= CarvingServiceStringCarverRemoved;
        }
    }
}
