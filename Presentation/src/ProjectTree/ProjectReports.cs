/*
 * Presents the report files of one project as a tree node whose children mirror an observable list
 * of report infos, with one ReportNode per report path. Change notifications from that list are
 * moved to the UI thread before children are added, removed or cleared. The node is disabled while
 * an image or string carver exists for its project, and it is enabled again when the carving
 * service reports none left. Its handlers on the static project and carving services stay attached
 * until the same project raises ProjectClosing.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using Data;
using Data.Reporting;
using Infrastructure.Events.Project;
using Logic.Export.Reports;
using Presentation.Workspace;
using Utils.Collections;
using System.Collections.Generic;
using Data.Store;
using Presentation.Workspace.Command;
using Common.Resources;
using Logic.Services.Project;
using Logic.Services.Carving;

namespace Presentation.ProjectTree
{
    #region Project Reports

    class ProjectReports : ProjectNode
    {
        /// <summary>
        /// List shared with the caller; this node only observes it and never changes it.
        /// </summary>
        private readonly ObservableList<ReportInfo> _reportInfos;
        private readonly ProjectState _projectState;

        public ProjectReports(ProjectState projectState, ObservableList<ReportInfo> reportInfos)
            : base(ProjectNodeType.ReportCollection, ResourceService.GetString("PresentationProjectTreeProjectReportsText"))
        {
            // Starts disabled only if a carver already runs for this project.
            IsEnabled = !CarvingService.CarverExists(projectState);

            _projectState = projectState;
            _reportInfos = reportInfos;

            ProjectService.ProjectClosing += ProjectServiceProjectClosing;
            ProjectService.ProjectLoaded += ProjectServiceProjectLoaded;

            // The carving events are static and fire for every project, so each handler first
            // compares the project state with its own.
            CarvingService.ImageCarverAdded += CarvingServiceImageCarverAdded;
            CarvingService.StringCarverAdded += CarvingServiceStringCarverAdded;
            CarvingService.ImageCarverRemoved += CarvingServiceImageCarverRemoved;
            CarvingService.StringCarverRemoved += CarvingServiceStringCarverRemoved;

            _reportInfos.CollectionChanged += ReportInfosOnCollectionChanged;
            Expand();
        }

        /// <summary>
        /// On removal the service is queried again instead of simply enabling the node, because
        /// another carver of this project may still exist.
        /// </summary>
        private void CarvingServiceStringCarverRemoved(ProjectState projectState, Logic.Services.Carving.StringsCarver stringsCarver)
        {
            if (_projectState != projectState)
                return;
            IsEnabled = !CarvingService.CarverExists(projectState);
        }

        private void CarvingServiceImageCarverRemoved(ProjectState projectState, Logic.Services.Carving.ImagesCarver imageCarver)
        {
            if (_projectState != projectState)
                return;
            IsEnabled = !CarvingService.CarverExists(projectState);
        }

        private void CarvingServiceStringCarverAdded(ProjectState projectState, Logic.Services.Carving.StringsCarver stringsCarver)
        {
            if (_projectState != projectState)
                return;
            // Any new carver of this project disables the node without asking the service.
            IsEnabled = false;
        }

        private void CarvingServiceImageCarverAdded(ProjectState projectState, Logic.Services.Carving.ImagesCarver imageCarver)
        {
            if (_projectState != projectState)
                return;
            IsEnabled = false;
        }

        private void ProjectServiceProjectLoaded(object sender, ProjectEventArgs e)
        {
        }

        private void ProjectServiceProjectClosing(object sender, ProjectEventArgs e)
        {
            // Only the closing of this node's own project detaches its handlers.
            if (e.ProjectState == _projectState)
            {
                ProjectService.ProjectClosing -= ProjectServiceProjectClosing;
                ProjectService.ProjectLoaded -= ProjectServiceProjectLoaded;
                CarvingService.ImageCarverAdded -= CarvingServiceImageCarverAdded;
                CarvingService.StringCarverAdded -= CarvingServiceStringCarverAdded;
                CarvingService.ImageCarverRemoved -= CarvingServiceImageCarverRemoved;
                CarvingService.StringCarverRemoved -= CarvingServiceStringCarverRemoved;
            }
        }

        private void ReportInfosOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Notifications may arrive on another thread. The handler reposts itself to the UI
            // thread with the same arguments and returns, so the switch below runs only on that
            // thread.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadAsyncCall<object, NotifyCollectionChangedEventArgs>(ReportInfosOnCollectionChanged, sender, notifyCollectionChangedEventArgs);
                return;
            }

            switch (notifyCollectionChangedEventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    AddItems(notifyCollectionChangedEventArgs.NewItems.Cast<ReportInfo>());
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveItems(notifyCollectionChangedEventArgs.OldItems.Cast<ReportInfo>());
                    break;
                // Reset removes every child node; Replace and Move leave the children unchanged,
                // and any other action throws.
                case NotifyCollectionChangedAction.Reset:
                    Nodes.Clear();
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void RemoveItems(IEnumerable<ReportInfo> items)
        {
            foreach (var item in items)
            {
                ReportNode reportNode = GetReportNode(item);
                if (reportNode != null)
                    Nodes.Remove(reportNode);
            }
        }

        /// <summary>
        /// Reports are matched by file path, not by object identity, and null is returned when no
        /// child has that path. The cast assumes every child is a ReportNode and throws otherwise.
        /// </summary>
        private ReportNode GetReportNode(ReportInfo reportInfo)
        {
            return Nodes.Cast<ReportNode>().FirstOrDefault(r => r.Info.Path == reportInfo.Path);
        }

        private void AddItems(IEnumerable<ReportInfo> items)
        {
            // Items whose path already has a node are skipped. The filter is lazy and runs during
            // ToArray, before any node is added, so two items sharing a path within one batch both
            // get nodes.
            items = items.Where(i => GetReportNode(i) == null);
            Nodes.AddRange(items.Select(i => new ReportNode(i)).ToArray());
            // Expanded again so that newly added reports are visible.
            Expand();
        }

        internal override bool CanOpen { get { return false; } }
        internal override void OnOpen()
        {
            // Opening the node creates and runs a fresh report-generation command each time.
            var generateReportCommand = new GenerateReportCommand();
            generateReportCommand.Run();
        }
    }
    #endregion
}
