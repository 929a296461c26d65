/*
 * Keeps a registry of open document views per project and drives their lifecycle through Prism
 * event aggregator events. Initialize must run first: it subscribes to tree and project events and
 * creates the pool for the system project. Opening a document builds a dock container view, adds
 * it to its project's pool, shows it and displays the document's raw data. Selecting a tree node
 * appends that node's content to the project's open views. Closing a project closes and drops its
 * views. When a view closes, it is removed from its pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Infrastructure.Events.Document;
using Infrastructure.Events.Project;
using Infrastructure.Events.Tree;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Logic.Services.Project;
using Presentation.Core;
using Presentation.DataDisplay;
using Presentation.Workspace;
using Microsoft.Practices.Prism.Events;
using ProjectService = Logic.Services.Project.ProjectService;
using Tracer = global::Services.Logger.ServiceLog;
using TraceLevel = global::Services.Trace.TraceLevel;
using TraceService = global::Services.Trace.TraceService;

namespace Presentation.Services.Document
{
    public static class DocumentService
    {
        /// <summary>
        /// Resolved once in the static constructor. If the aggregator is missing, type
        /// initialization fails, so any later use of DocumentService raises
        /// TypeInitializationException.
        /// </summary>
        private static readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Maps a project Guid to a pool of views, and each pool maps a view Guid to its view. A
        /// view's Guid is the Guid of the document it shows.
        /// </summary>
        private static readonly ProjectViewsMap _projectViews = new ProjectViewsMap();

        static DocumentService()
        {
            _eventAggregator = ServiceManager.Get<IEventAggregator>();
            if (_eventAggregator == null)
                throw new ArgumentException("Service is missing: EventAggregator");
        }

        public static void Initialize()
        {
            _eventAggregator.GetEvent<MainTreeOpenEvent>().Subscribe(MainTreeViewDoubleClicked);
            _eventAggregator.GetEvent<MainTreeSelectionChangedEvent>().Subscribe(MainTreeSelectedItemChanged);
            _eventAggregator.GetEvent<ProjectClosingEvent>().Subscribe(OnProjectBeforeClosed);
            _eventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe(OnProjectCreated);

            // The system pool exists before any project is created. Calling Initialize a second
            // time makes Dictionary.Add throw on the duplicate key.
            _projectViews.Add(ProjectService.SystemGuid, new ProjectViewsCollection());
        }

        private static void MainTreeSelectedItemChanged(TreeEventArgs args)
        {
            // Sends the node's Added contents to every view of the node's project. If that project
            // has no pool, GetProjectViews throws, unless the contents are null or empty.
            AppendData(args.Node.GetDataContents(Infrastructure.DisplayMethod.Added), args.Node.ProjectId);
        }

        private static void MainTreeViewDoubleClicked(TreeEventArgs args)
        {
            Open(new NodeWrapper(args.Node), args.Node.ProjectId);
        }

        class ProjectViewsCollection : Dictionary<Guid, IViewContent> {}

        class ProjectViewsMap : Dictionary<Guid, ProjectViewsCollection> {}

        /// <summary>
        /// Returns true only when a new view is created and displayed. It returns false when there
        /// are no raw contents, when display fails, when an exception is caught, and also when an
        /// existing view for the document is merely focused.
        /// </summary>
        public static bool Open(IDocument document, Guid projectGuid)
        {
            // Off the UI thread, the method re-enters itself through SafeThreadFunction and
            // returns that call's result.
            if (WorkspaceManager.InvokeRequired)
                return WorkspaceManager.SafeThreadFunction(Open, document, projectGuid);

            ServiceManager.Get<ILicenseService>().VerifyLicense();
            ProjectViewsCollection pool;
            if (!_projectViews.TryGetValue(projectGuid, out pool))            
                throw new ArgumentException("Invalid project identifier");
			
            // This check runs after the pool lookup, so it only fires if a pool was registered
            // under Guid.Empty.
            if (projectGuid == Guid.Empty)
                throw new ArgumentException("Invalid content identifier");

            IEnumerable<IDataContent> enumerable;
            if ((enumerable = document.GetDataContents(Infrastructure.DisplayMethod.RawData)) == null)
            {
                TraceService.Trace(TraceLevel.High, "No data contents for document (\"{0}\" - {1})", document.Name, document.Guid);
                return false;
            }
        
            // The contents are materialized once, because the list is used both for the names and
            // for the display.
            var contentList = enumerable.ToList();
            if (contentList.Count == 0)
            {
                TraceService.Trace(TraceLevel.High, "No data contents for document (\"{0}\" - {1})", document.Name, document.Guid);
                return false;
            }

            try
            {
                // The finally block resets Working on every exit, including the early returns
                // inside the try.
                WorkspaceManager.Working = true;

                #region Create new view
				// If not already opened
                IViewContent viewContent;
                // Because the pool is keyed by document Guid, opening the same document again in
                // the same project reuses its view.
                if (!pool.TryGetValue(document.Guid, out viewContent))
                {
					var dockContainerController = ViewControllerFactory.Create<DockContainerWorkItem, DockContainerController>(WorkspaceManager.DefaultWorkItem);
				    viewContent = dockContainerController.ViewContent;

                    // This Guid is the pool key, and OnViewClosed uses it to remove the entry.
                    viewContent.Guid = document.Guid;

                    var namedView = viewContent as INamedView;
                    if (namedView != null)
                        namedView.SetNameSource(document);

                    var contentNames = new List<string>();

                    foreach (var dataContent in contentList)
                    {
                        contentNames.Add(dataContent.Name);
                    }

                    //Init dock container view 
                    if (!dockContainerController.InitializeDisplayers(contentNames))
                    {
                        TraceService.Trace(TraceLevel.High, "No data to display");
                        // This failure happens before the view is added to the pool, so no entry
                        // is left behind.
                        viewContent.Close(true);
                        return false;
                    }
                    
					//Add to map
					pool.Add(document.Guid, viewContent);

                    // OnViewClosed removes a closing view from its pool, which keeps the pools in
                    // step with the open windows.
                    _eventAggregator.GetEvent<ViewClosedEvent>().Subscribe(OnViewClosed);
                    WorkspaceManager.DefaultWorkItem.ShowView(viewContent, ViewStyle.Document, true);
                    WorkspaceManager.DefaultWorkItem.Focus();
                    WorkspaceManager.DefaultWorkItem.FocusView(viewContent);

                    //Display object
                    if (!dockContainerController.Display(contentList, Infrastructure.DisplayMethod.RawData))
                    {
                        TraceService.Trace(TraceLevel.High, "No data to display");
                        // Unlike the earlier failure, the view has already been added to the pool
                        // and shown before it is closed here.
                        viewContent.Close(true);
                        return false;
                    }

                    return true;
                }
                #endregion

                WorkspaceManager.DefaultWorkItem.FocusView(viewContent);
            }
            catch (Exception e)
            {
                // The exception is traced and logged, and execution falls through to return false.
                TraceService.Trace(TraceLevel.Error, string.Format("Couldn't open/display document: {0}", e.Message));
                Tracer.Error(e);
            }
            finally
            {
                WorkspaceManager.Working = false;
            }
            return false;
        }

        public static bool Open(ITreeNode treeNode, Guid projectId)
        {
            return Open(new NodeWrapper(treeNode), projectId);
        }

        public static void AppendData(IEnumerable<IDataContent> dataContents, Guid projectGuid)
        {
            AppendData(dataContents, projectGuid, Guid.Empty);
        }

        /// <summary>
        /// A viewGuid of Guid.Empty targets every view of the project; otherwise only the view with
        /// that Guid is used. Null or empty contents return before the project is looked up, so an
        /// unknown project throws only when there is something to append. Views whose controller is
        /// not a DockContainerController are skipped.
        /// </summary>
        public static void AppendData(IEnumerable<IDataContent> dataContents, Guid projectGuid, Guid viewGuid)
        {
            if (dataContents == null)
                return;

            var contentList = dataContents.ToList();
            if (contentList.Count == 0)
                return;

            foreach (var viewContent in GetProjectViews(projectGuid))
            {
                if (viewGuid != Guid.Empty && viewContent.Guid != viewGuid)
                    continue;

                var dockContainerController = viewContent.Controller as DockContainerController;
                if (dockContainerController != null)
                    dockContainerController.Display(contentList, Infrastructure.DisplayMethod.Added);
            }
        }

        /// <summary>
        /// Returns the pool's live Values collection, not a copy, and throws for an unknown
        /// project.
        /// </summary>
        public static IEnumerable<IViewContent> GetProjectViews(Guid projectGuid)
        {
            ProjectViewsCollection pool;
            if (!_projectViews.TryGetValue(projectGuid, out pool))
                throw new System.ArgumentException("Invalid project identifier");

            return pool.Values;
        }

        /// <summary>
        /// An unknown project throws, while a known project without the view returns null.
        /// </summary>
        public static IViewContent GetView(Guid projectGuid, Guid viewGuid)
        {
            ProjectViewsCollection pool;
            if (!_projectViews.TryGetValue(projectGuid, out pool))
                throw new System.ArgumentException("Invalid project identifier");

            IViewContent viewContent;
            if (pool.TryGetValue(viewGuid, out viewContent))
                return viewContent;

            return null;
        }

        /// <summary>
        /// Scans every pool for the view by value. Guid.Empty means the view is in no pool.
        /// </summary>
        public static Guid GetViewProject(IViewContent viewContent)
        {
            foreach (var projectView in _projectViews)
            {
                var views = projectView.Value;
                if (views.ContainsValue(viewContent))
                    return projectView.Key;
            }

            return Guid.Empty;
        }

        private static void OnProjectCreated(ProjectEventArgs e)
        {
            // Dictionary.Add throws if a project with the same Guid is created twice.
            _projectViews.Add(e.ProjectState.Guid, new ProjectViewsCollection());
        }

        /// <summary>
        /// Marshals to the UI thread, then closes the project's views before dropping its pool.
        /// </summary>
        private static void OnProjectBeforeClosed(ProjectEventArgs e)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall(OnProjectBeforeClosed, e);
                return;
            }

            CloseAllProjectViews(e.ProjectState.Guid);
            _projectViews.Remove(e.ProjectState.Guid);

            // When exactly one pool remains, the system project's views are closed as well.
            // GetProjectViews throws if that pool is not the system one.
            if (_projectViews.Count == 1)
                CloseAllProjectViews(ProjectService.SystemGuid);
        }

        private static void CloseAllProjectViews(Guid projectId)
        {
            var projectViews = GetProjectViews(projectId);
            if (projectViews != null)
            {
                // Closing works on a copied list, walked from last to first, so the loop never
                // iterates the pool's live collection.
                var views = projectViews.ToList();
                for (var i = views.Count; i > 0; i--)
                    views[i - 1].Close(true);
            }
        }

        /// <summary>
        /// A view found in no pool gives Guid.Empty, and then nothing is removed.
        /// </summary>
        private static void OnViewClosed(object sender)
        {
            var viewContent = (IViewContent)sender;
            Guid projectId = GetViewProject(viewContent);
            ProjectViewsCollection pool;
            if (projectId != Guid.Empty && _projectViews.TryGetValue(projectId, out pool))
                pool.Remove(viewContent.Guid);
        }

        public static void CloseView(Guid guid)
        {
            WorkspaceManager.DefaultWorkItem.CloseView(guid);
        }
    }
}
