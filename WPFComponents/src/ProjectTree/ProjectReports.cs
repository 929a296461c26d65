/*
 * Shows a project's reports as child nodes under one tree node, and turns that node off while the
 * project has a carver running. The constructor stores the project state and the shared report
 * list, then subscribes to project-service events, carving-service events and the list's change
 * notifications. List changes are moved onto the UI thread before they touch the tree. Added
 * entries become report nodes unless a node with the same path exists, removed entries drop the
 * node with the matching path, and a reset clears every child. Adding a carver turns the node off
 * at once, while removing one asks CarvingService whether any carver remains.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Common.Resources;
using Data;
using Data.Reporting;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Logic.Services.Carving;
using Logic.Services.Project;
using Utils.Collections;
using WPFComponents.Workspace;
using WPFComponents.Workspace.Command;


namespace WPFComponents.ProjectTree
{
    internal class ProjectReports : ProjectNode
    {

        /// <summary>
        /// The shared report list. Its change notifications are the only way children get added or
        /// removed here, and they are matched to nodes by Path.
        /// </summary>
        private readonly ObservableList<ReportInfo> _reportInfos;
        /// <summary>
        /// Each carver handler compares this by reference with the event's project, so events from
        /// other open projects are ignored.
        /// </summary>
        private readonly ProjectState _projectState;

        public ProjectReports(ProjectState projectState, ObservableList<ReportInfo> reportInfos)
            : base(ProjectNodeType.ReportCollection, ResourceService.GetString("PresentationProjectTreeProjectReportsText"))
        {
            // Starts disabled only while a carver already runs for this project.
            IsEnabled = !CarvingService.CarverExists(projectState);
            _projectState = projectState;
            _reportInfos = reportInfos;

            // These handlers are static service events, so this node stays reachable from them until
            // its own project closes.
            ProjectService.ProjectClosing += ProjectServiceProjectClosing;
            ProjectService.ProjectLoaded += ProjectServiceProjectLoaded;

            CarvingService.ImageCarverAdded += CarvingServiceImageCarverAdded;
            CarvingService.StringCarverAdded += CarvingServiceStringCarverAdded;
            CarvingService.ImageCarverRemoved += CarvingServiceImageCarverRemoved;
            CarvingService.StringCarverRemoved += CarvingServiceStringCarverRemoved;
            // Subscribed after both fields are set, because the handler reads the list's items and
            // this node's children.
            _reportInfos.CollectionChanged += ReportInfosOnCollectionChanged;

            Expand();

        }

        /// <summary>
        /// When one carver ends, the node is turned back on only if CarverExists reports no other
        /// carver for this project. For example, if an image carver is still running after the
        /// strings carver stops, the node stays off.
        /// </summary>
        private void CarvingServiceStringCarverRemoved(ProjectState projectState, StringsCarver stringsCarver)
        {
            if (_projectState != projectState) return;
            IsEnabled = !CarvingService.CarverExists(projectState);

        }

        private void CarvingServiceImageCarverRemoved(ProjectState projectState, ImagesCarver imageCarver)
        {
            if (_projectState != projectState) return;
            IsEnabled = !CarvingService.CarverExists(projectState);

        }

        /// <summary>
        /// A new carver turns the node off without asking the service, since that carver is now
        /// running.
        /// </summary>
        private void CarvingServiceStringCarverAdded(ProjectState projectState, StringsCarver stringsCarver)
        {
            if (_projectState != projectState) return;
            IsEnabled = false;

        }

        private void CarvingServiceImageCarverAdded(ProjectState projectState, ImagesCarver imageCarver)
        {
            if (_projectState != projectState) return;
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

        /// <summary>
        /// This can fire on a worker thread. In that case the same arguments are posted
        /// asynchronously to the UI thread and the method returns, so the switch below only runs
        /// where Nodes may be changed.
        /// </summary>
        private void ReportInfosOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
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
                case NotifyCollectionChangedAction.Reset:
                    // Reset removes every child and does not rebuild them from the list.
                    Nodes.Clear();
                    break;
                // Replace and Move leave the tree as it is.
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// An entry with no matching node is skipped without error.
        /// </summary>
        private void RemoveItems(IEnumerable<ReportInfo> items)
        {
            foreach (var reportInfo in items)
            {
                var reportNode = GetReportNode(reportInfo);
                if (reportNode != null)
                    Nodes.Remove(reportNode);
            }
        }

        /// <summary>
        /// Nodes are matched by Path, not by reference, so a different ReportInfo with the same
        /// path counts as already shown. Every child must be a ReportNode, or Cast throws while
        /// enumerating.
        /// </summary>
        private ReportNode GetReportNode(ReportInfo reportInfo)
        {
            return Nodes.Cast<ReportNode>().FirstOrDefault(r => r.Info.Path == reportInfo.Path);
        }


        /// <summary>
        /// The Where filter is lazy and runs during ToArray, before AddRange. Entries whose path
        /// already has a node are therefore dropped before any node is added.
        /// </summary>
        private void AddItems(IEnumerable<ReportInfo> items)
        {
            items = items.Where(i => GetReportNode(i) == null);

            Nodes.AddRange(items.Select(i => new ReportNode(i)).ToArray());
            Expand();
        }

        /// <summary>
        /// This node never reports itself as openable.
        /// </summary>
        internal override bool CanOpen
        {
            get { return false; }
        }

        /// <summary>
        /// Creates a new GenerateReportCommand on each call and runs it.
        /// </summary>
        internal override void OnOpen()
        {
            var reportCommand = new GenerateReportCommand();
            reportCommand.Run();
        }
    }
}
