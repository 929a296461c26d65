/*
 * Groups a project's reports under one expandable tree node, adding a child ReportNode for each
 * ReportInfo passed to OnAddItem. Its enabled state follows these rules: off at construction, on
 * when the project loads, off when any image or string carver is added, and back on after a
 * removal only if CarvingService.CarverExists reports none for the project. Double-clicking runs
 * the shared create-report command, and CanBeOpened asks that command rather than IsEnabled. Every
 * event subscription is removed when this node's project begins closing.
 */
using Infrastructure.Extentions;
using System;
using System.Windows.Input;
using Data;
using Data.Reporting;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Images;
using Logic.Services.Carving;
using Logic.Services.Format;
using Logic.Services.Project;
using Logic.Services.ServicesEvents;
using Presentation.Commands;
using Presentation.Controls.Reporting;
using Common.Resources;

namespace Presentation.ViewModels.Tree
{
    public class ReportsNode : BaseCollectionNode
    {
        public ReportsNode(ProjectState projectState, BaseNode parent)
            : base(projectState.Guid, projectState.Reports, parent, ResourceService.GetString("PresentationProjectTreeProjectReportsText"), "pack://application:,,,/Presentation;component/Resources/Images/Tree/Reports.png")
        {
            IsExpanded = true;
            // Disabled until ProjectLoaded fires for this project.
            IsEnabled = false;
            SyncNewItems = true;
            Collection = projectState.Reports;
            NodeCategory = TreeNodeCategories.Reports;
			ProjectService.ProjectClosing += ProjectServiceProjectClosing;
			ProjectService.ProjectLoaded += ProjectServiceProjectLoaded;
            CarvingService.ImageCarverAdded += CarvingServiceImageCarverAdded;
            CarvingService.StringCarverAdded += CarvingServiceStringCarverAdded;
            CarvingService.ImageCarverRemoved += CarvingServiceImageCarverRemoved;
            CarvingService.StringCarverRemoved += CarvingServiceStringCarverRemoved;
        }

        public override bool CanBeOpened
        {
            // This reflects whether CreateReportCommand can currently run, not IsEnabled, so the
            // two can disagree.
            get { return ApplicationCommands.CreateReportCommand.CanExecute(null); }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Marking the event handled first means the routed double-click is not also handled by
            // elements further up the tree.
            e.Handled = true;
            ApplicationCommands.CreateReportCommand.Execute(null);
        }

        protected override bool OnAddItem(object newItem)
        {
            // The cast requires every item reaching here to be a ReportInfo; any other type throws
            // InvalidCastException.
            ReportInfo reportInfo = (ReportInfo)newItem;
            Nodes.Add(new ReportNode(ProjectId, reportInfo, this));
            return true;
        }

        private void CarvingServiceStringCarverRemoved(ProjectState projectState, StringsCarver stringsCarver)
        {
            if (ProjectId != projectState.Guid)
            {
                return;
            }

            // Enabled only when CarverExists reports false for this project, the same rule as for
            // an image carver removal.
            IsEnabled = !CarvingService.CarverExists(projectState);
        }

        private void CarvingServiceImageCarverRemoved(ProjectState projectState, ImagesCarver imageCarver)
        {
            if (ProjectId != projectState.Guid)
            {
                return;
            }

            IsEnabled = !CarvingService.CarverExists(projectState);
        }

        private void CarvingServiceStringCarverAdded(ProjectState projectState, StringsCarver stringsCarver)
        {
            if (ProjectId != projectState.Guid)
            {
                return;
            }

            // Any added carver disables the node at once, without consulting CarverExists.
            IsEnabled = false;
        }

        private void CarvingServiceImageCarverAdded(ProjectState projectState, ImagesCarver imageCarver)
        {
            if (ProjectId != projectState.Guid)
            {
                return;
            }

            IsEnabled = false;
        }

        private void ProjectServiceProjectLoaded(object sender, ProjectEventArgs e)
        {
            if (ProjectId != e.ProjectState.Guid)
            {
                return;
            }
            // Loading enables the node directly; CarverExists is not checked here.
            IsEnabled = true;
        }

        private void ProjectServiceProjectClosing(object sender, ProjectEventArgs e)
        {
            if (ProjectId != e.ProjectState.Guid)
            {
                return;
            }
			// Detach all six handlers so this node no longer reacts to events or stays referenced
			// by the services after its project closes.
			ProjectService.ProjectClosing -= ProjectServiceProjectClosing;
			ProjectService.ProjectLoaded -= ProjectServiceProjectLoaded;
			CarvingService.ImageCarverAdded -= CarvingServiceImageCarverAdded;
			CarvingService.StringCarverAdded -= CarvingServiceStringCarverAdded;
			CarvingService.ImageCarverRemoved -= CarvingServiceImageCarverRemoved;
			CarvingService.StringCarverRemoved -= CarvingServiceStringCarverRemoved;
		}
	}
}
