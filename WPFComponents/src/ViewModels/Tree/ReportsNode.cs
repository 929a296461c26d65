/*
 * Acts as the Reports folder node of one project, built over projectState.Reports. Each ReportInfo
 * added to the collection becomes a ReportNode child. The enabled state follows service events:
 * the node starts disabled, is enabled when ProjectLoaded fires for this project, is disabled
 * whenever a carver is added, and is enabled again on carver removal only if no carver remains.
 * Double-click and Open both execute the shared CreateReportCommand. The service events carry a
 * project, so each handler first filters on ProjectId. All six subscriptions are removed when this
 * project closes or when the node is disposed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common.Resources;
using Data;
using Data.Reporting;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Tree;
using Logic.Services.Carving;
using Logic.Services.Project;
using WPFComponents.Commands;
using ApplicationCommands = WPFComponents.Commands.ApplicationCommands;

namespace WPFComponents.ViewModels.Tree {

    public class ReportsNode : BaseCollectionNode
    {
        #region Constructors
        public ReportsNode(ProjectState projectState, BaseNode parent)
            : base(projectState.Guid,
                  projectState.Reports,
                  parent,
                  ResourceService.GetString("PresentationProjectTreeProjectReportsText"),
                  @"pack://application:,,,/WPFComponents;component/Resources/report_user.png")
        {
            IsExpanded = true;
            // The node stays disabled until the ProjectLoaded event for this project arrives.
            IsEnabled = false;
            SyncNewItems = true;

            Collection = projectState.Reports;
            NodeCategory = TreeNodeCategories.Reports;

            // These services raise events for every project, which is why each handler below
            // compares Guids before acting.
            ProjectService.ProjectClosing += ProjectServiceProjectClosing;
            ProjectService.ProjectLoaded += ProjectServiceProjectLoaded;

            CarvingService.ImageCarverAdded += CarvingServiceImageCarverAdded;
            CarvingService.StringCarverAdded += CarvingServiceStringCarverAdded;

            CarvingService.ImageCarverRemoved += CarvingServiceImageCarverRemoved;
            CarvingService.StringCarverRemoved += CarvingServiceStringCarverRemoved;
        }
        #endregion

        #region Properties
        public override bool CanBeOpened
        {
            // Opening is allowed exactly when the global create-report command can currently
            // execute.
            get { return ApplicationCommands.CreateReportCommand.CanExecute(null); }
        }
        #endregion

        #region Overrides
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            e.Handled = true;
            OpenReports();
        }

        protected override void OnOpen()
        {
            ApplicationCommands.CreateReportCommand.Execute(null);
        }


        /// <summary>
        /// Does the same work as OnOpen, so a double-click behaves like Open.
        /// </summary>
        private static void OpenReports()
        {
            ApplicationCommands.CreateReportCommand.Execute(null);
        }

        protected override bool OnAddItem(object newItem)
        {
            // This is a direct cast, so an item that is not a ReportInfo throws
            // InvalidCastException.
            ReportInfo reportInfo = (ReportInfo)newItem;
            AddNode(new ReportNode(ProjectId, reportInfo, this));

            return true;
        }
        #endregion

        #region Event Handlers

        private void CarvingServiceStringCarverRemoved(ProjectState projectState, Logic.Services.Carving.StringsCarver stringsCarver)
        {
            if (ProjectId != projectState.Guid) return;
            // The node is re-enabled only if no carver of any kind is left for the project. With
            // two carvers running, removing one keeps the node disabled.
            IsEnabled = !CarvingService.CarverExists(projectState);
        }

        private void CarvingServiceImageCarverRemoved(ProjectState projectState, Logic.Services.Carving.ImagesCarver imageCarver)
        {
            if (ProjectId != projectState.Guid) return;
            IsEnabled = !CarvingService.CarverExists(projectState);
        }

        private void CarvingServiceStringCarverAdded(ProjectState projectState, Logic.Services.Carving.StringsCarver stringsCarver)
        {
            if (ProjectId != projectState.Guid) return;
            // Adding any carver disables the node, regardless of how many already exist.
            IsEnabled = false;
        }

        private void CarvingServiceImageCarverAdded(ProjectState projectState, Logic.Services.Carving.ImagesCarver imageCarver)
        {
            if (ProjectId != projectState.Guid) return;
            IsEnabled = false;
        }

        private void ProjectServiceProjectLoaded(object sender, ProjectEventArgs e)
        {
            if (ProjectId != e.ProjectState.Guid) return;
            // Loading enables the node even if a carver was added earlier.
            IsEnabled = true;
        }

        private void ProjectServiceProjectClosing(object sender, ProjectEventArgs e)
        {
            if (ProjectId != e.ProjectState.Guid) return;
            // After the matching close the node stops reacting, even if the same project is loaded
            // again later.
            ProjectService.ProjectClosing -= ProjectServiceProjectClosing;
            ProjectService.ProjectLoaded -= ProjectServiceProjectLoaded;

            CarvingService.ImageCarverAdded -= CarvingServiceImageCarverAdded;
            CarvingService.StringCarverAdded -= CarvingServiceStringCarverAdded;

            CarvingService.ImageCarverRemoved -= CarvingServiceImageCarverRemoved;
            CarvingService.StringCarverRemoved -= CarvingServiceStringCarverRemoved;
            
        }
        #endregion

        #region Utils
        protected override void OnDispose(bool disposing)
        {
            if (IsDisposed) return;
            if (disposing)
            {
                // These removals repeat because disposal can happen without a closing event.
                // Removing a handler that is not attached is a no-op for ordinary events.
                ProjectService.ProjectClosing -= ProjectServiceProjectClosing;
                ProjectService.ProjectLoaded -= ProjectServiceProjectLoaded;

                CarvingService.ImageCarverAdded -= CarvingServiceImageCarverAdded;
                CarvingService.StringCarverAdded -= CarvingServiceStringCarverAdded;

                CarvingService.ImageCarverRemoved -= CarvingServiceImageCarverRemoved;
                CarvingService.StringCarverRemoved -= CarvingServiceStringCarverRemoved;
            }
            base.OnDispose(disposing);
        }
        #endregion
    }
}
