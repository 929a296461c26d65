/*
 * Keeps a static registry of open document views, keyed first by project Guid and then by document
 * Guid, and keeps it in step with tree, project and view events received through the Prism event
 * aggregator. Initialize must run once before use: it subscribes the handlers and registers the
 * system project's collection, without which Open returns false for that project. A tree open
 * event opens a view for the node, or focuses the one already open, while a tree selection change
 * pushes the node's data into every open view of its project. Closing a project closes and
 * unregisters its views, and each view close removes that view's entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Infrastructure;
using Infrastructure.Events.Document;
using Infrastructure.Events.Project;
using Infrastructure.Events.Tree;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Logic.Services.Project;
using Microsoft.Practices.Prism.Events;
using Services.Logger;
using Services.Trace;
using WPFComponents.Core;
using WPFComponents.DataDisplay;
using WPFComponents.Workspace;

namespace WPFComponents.Services.Document
{
    public static class DocumentService
    {
        #region private class ProjectViewsCollection

        /// <summary>
        /// Maps a document Guid to its view; Open looks here before creating anything, so a
        /// document has at most one view per project.
        /// </summary>
        private class ProjectViewsCollection : Dictionary<Guid, IViewContent>
        {
            #region constructor

            public ProjectViewsCollection()
            {
            }

            #endregion
        }

        #endregion

        /// <summary>
        /// Maps a project Guid to its views; an entry exists from project creation (or from
        /// Initialize for the system project) until project closing.
        /// </summary>
        private class ProjectViewsMap : Dictionary<Guid, ProjectViewsCollection>
        {
            #region constructor

            public ProjectViewsMap()
            {
            }

            #endregion
        }

        private static readonly IEventAggregator _eventAggregator;
        private static readonly ProjectViewsMap _projectViews;

        #region constructor

        /// <summary>
        /// Runs on first access to any member; if the aggregator service is not registered the
        /// throw surfaces as a TypeInitializationException on every later use of the class.
        /// </summary>
        static DocumentService()
        {
            _projectViews = new ProjectViewsMap();

            _eventAggregator = ServiceManager.Get<IEventAggregator>();

            if (_eventAggregator == null)
            {
                throw new ArgumentException(@"Service is missing: EventAggregator");
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Calling this twice subscribes every handler twice, and the second Add throws because the
        /// system Guid key already exists.
        /// </summary>
        public static void Initialize()
        {
            _eventAggregator.GetEvent<MainTreeOpenEvent>().Subscribe(MainTreeViewDoubleClicked);
            _eventAggregator.GetEvent<MainTreeSelectionChangedEvent>().Subscribe(MainTreeSelectedItemChanged);
            _eventAggregator.GetEvent<ProjectClosingEvent>().Subscribe(OnProjectBeforeClosed);
            _eventAggregator.GetEvent<ProjectCreatedEvent>().Subscribe(OnProjectCreated);
            _eventAggregator.GetEvent<ViewClosedEvent>().Subscribe(OnViewClosed);
            _projectViews.Add(ProjectService.SystemGuid, new ProjectViewsCollection());
        }

        #endregion

        #region private methods

        /// <summary>
        /// An empty view Guid means the node's data goes to every open view of the node's project;
        /// GetProjectViews throws if that project is not registered.
        /// </summary>
        private static void MainTreeSelectedItemChanged(TreeEventArgs args)
        {
            AppendData(args.Node.GetDataContents(DisplayMethod.CurrentlySelected), args.Node.ProjectId);
        }

        private static void MainTreeViewDoubleClicked(TreeEventArgs args)
        {
            var nodeWrapper = new NodeWrapper(args.Node);
            Open(nodeWrapper, args.Node.ProjectId);
        }

        #endregion

        #region public methods

        public static bool Open(IDocument document, Guid projectGuid)
        {
            // Re-enters Open on the UI thread and hands its result back to the caller.
            if (WorkspaceManager.InvokeRequired)
                return WorkspaceManager.SafeThreadFunction<IDocument, Guid, bool>(Open, document, projectGuid);

            ServiceManager.Get<ILicenseService>().VerifyLicense();

            ProjectViewsCollection projectViewCollection;

            // An unregistered project yields false, not an exception, unlike GetProjectViews and
            // GetView.
            if (!_projectViews.TryGetValue(projectGuid, out projectViewCollection))
            {
                ServiceLog.Warning("Asked to open document with projectId that is not exists: {0}, Document: {1}", projectGuid, document.Name);
                return false;
            }

            // Reached with an empty Guid only if a collection was registered under that key.
            if (projectGuid == Guid.Empty)
                throw new ArgumentException("Invalid content identifier");

            var dataItems = document.GetDataContents(DisplayMethod.Auto);

            if (dataItems == null)
            {
                TraceService.Trace(TraceLevel.Verbose, @"No data contents for document (""{0}"" - {1})", document.Name, document.Guid);
                return false;
            }

            // Materialized once because the list is enumerated twice, for block names and again
            // for Display.
            var dataContents = dataItems.ToList();

            if (dataContents.Count == 0)
            {
                TraceService.Trace(TraceLevel.Verbose, @"No data contents for document (""{0}"" - {1})", document.Name, document.Guid);
                return false;
            }

            try
            {
                // The finally block clears this flag on every exit, including the early returns
                // inside the try.
                WorkspaceManager.Working = true;

                IViewContent view;

                // When a view for this document already exists, it is only focused and the method
                // then falls through to return false.
                if (!projectViewCollection.TryGetValue(document.Guid, out view))
                {
                    var controller = ViewControllerFactory.Create<DockContainerWorkItem, DockContainerController>(WorkspaceManager.DefaultWorkItem);

                    view = controller.ViewContent;
                    view.Guid = document.Guid;

                    var namedView = view as INamedView;

                    if (namedView != null)
                    {
                        namedView.SetNameSource(document);
                    }

                    // One displayer block per data content, named by its Name; if none can be
                    // initialized, the view is closed before it is ever registered.
                    var blockNames = new List<string>();

                    foreach (var item in dataContents)
                        blockNames.Add(item.Name);

                    if (!controller.InitializeDisplayers(blockNames))
                    {
                        TraceService.Trace(TraceLevel.Verbose, "No data to display");
                        view.Close(true);
                        return false;
                    }

                    // Registered before showing and displaying, so a Display failure below closes
                    // a view that is already in the registry.
                    projectViewCollection.Add(document.Guid, view);

                    WorkspaceManager.DefaultWorkItem.ShowView(view, ViewStyle.Document, true);
                    WorkspaceManager.DefaultWorkItem.Focus();
                    WorkspaceManager.DefaultWorkItem.FocusView(view);

                    if (!controller.Display(dataContents, DisplayMethod.Auto))
                    {
                        TraceService.Trace(TraceLevel.Verbose, "No data to display");
                        view.Close(true);
                        return false;
                    }

                    return true;
                }

                WorkspaceManager.DefaultWorkItem.FocusView(view);
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, string.Format("Couldn't open/display document: {0}", ex.Message));
                ServiceLog.Error(ex);
            }
            finally
            {
                WorkspaceManager.Working = false;
            }

            return false;
        }

        /// <summary>
        /// Adapts a tree node to the document interface so it goes through the same Open path.
        /// </summary>
        public static bool Open(ITreeNode treeNode, Guid projectId)
        {
            var document = new NodeWrapper(treeNode);
            return Open(document, projectId);
        }

        public static void AppendData(IEnumerable<IDataContent> dataContents, Guid projectGuid)
        {
            AppendData(dataContents, projectGuid, Guid.Empty);
        }

        /// <summary>
        /// With viewGuid empty every view of the project receives the data; otherwise only the view
        /// whose Guid matches, e.g. passing view X's Guid updates X alone. Views whose controller
        /// is not a DockContainerController are skipped.
        /// </summary>
        public static void AppendData(IEnumerable<IDataContent> dataContents, Guid projectGuid, Guid viewGuid, bool forceClearFilter = false)
        {
            if (dataContents == null)
                return;

            var collection = dataContents.ToList();
            
            if (collection.Count == 0)
                return;

            foreach (var view in GetProjectViews(projectGuid))
            {
                if (viewGuid != Guid.Empty && view.Guid != viewGuid)
                    continue;

                var controller = view.Controller as DockContainerController;
                if (controller != null)
                    controller.Display(collection, DisplayMethod.CurrentlySelected, forceClearFilter);
            }
        }

        /// <summary>
        /// Throws for an unregistered project; the result is the dictionary's live value
        /// collection, not a copy.
        /// </summary>
        public static IEnumerable<IViewContent> GetProjectViews(Guid projectGuid)
        {
            ProjectViewsCollection projectViewCollection;
            if (!_projectViews.TryGetValue(projectGuid, out projectViewCollection))
                throw new ArgumentException("Invalid project identifier");

            return projectViewCollection.Values;
        }

        /// <summary>
        /// Returns null for an unknown view but throws for an unknown project.
        /// </summary>
        public static IViewContent GetView(Guid projectGuid, Guid viewGuid)
        {
            ProjectViewsCollection projectViewCollection;
            if (!_projectViews.TryGetValue(projectGuid, out projectViewCollection))
                throw new ArgumentException("Invalid project identifier");

            IViewContent view;

            if (projectViewCollection.TryGetValue(viewGuid, out view))
                return view;

            return null;
        }

        /// <summary>
        /// Linear search over every project, matching by ContainsValue, which uses the value type's
        /// default equality; returns Guid.Empty when no project holds the view.
        /// </summary>
        public static Guid GetViewProject(IViewContent viewContent)
        {
            foreach (var projectViews in _projectViews)
            {
                var views = projectViews.Value;

                if (views.ContainsValue(viewContent))
                    return projectViews.Key;
            }

            return Guid.Empty;
        }

        #endregion

        #region private events

        /// <summary>
        /// Dictionary.Add throws if a collection for this project Guid is already registered.
        /// </summary>
        private static void OnProjectCreated(ProjectEventArgs e)
        {
            _projectViews.Add(e.ProjectState.Guid, new ProjectViewsCollection());
        }

        private static void OnProjectBeforeClosed(ProjectEventArgs e)
        {
            // Project closing may be raised off the UI thread; views are closed only on the UI
            // thread.
            if (WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadCall<ProjectEventArgs>(OnProjectBeforeClosed, e);
                return;
            }

            var projectId = e.ProjectState.Guid;
            
            CloseAllProjectViews(projectId);

            // Removed after its views are closed, so view close handling can still find the
            // project while those closes run.
            _projectViews.Remove(projectId);

            // When a single entry is left, for example the system collection after its last user
            // project closes, the system views are closed as well; the system entry itself stays
            // registered.
            if (_projectViews.Count == 1)
                CloseAllProjectViews(ProjectService.SystemGuid);
        }

        private static void CloseAllProjectViews(Guid projectId)
        {
            IEnumerable<IViewContent> views = GetProjectViews(projectId);

            if (views != null)
            {
                // Closing works on a copy, from the last item to the first, rather than on the
                // live value collection.
                List<IViewContent> viewCollection = views.ToList();

                for (int n = viewCollection.Count; n > 0; n--)
                {
                    viewCollection[n-1].Close(true);
                }
            }
        }

        /// <summary>
        /// Views not found in any project are ignored; removal uses the view's own Guid, which Open
        /// set to the document Guid.
        /// </summary>
        private static void OnViewClosed(object sender)
        {
            var viewContent = (IViewContent)sender;
            var projectId = GetViewProject(viewContent);

            ProjectViewsCollection projectViewsCollection;

            if (projectId != Guid.Empty && _projectViews.TryGetValue(projectId, out projectViewsCollection))
                projectViewsCollection.Remove(viewContent.Guid);
        }

        #endregion

        /// <summary>
        /// Closes through the workspace by Guid and does not touch the registry itself.
        /// </summary>
        public static void CloseView(Guid guid)
        {
            WorkspaceManager.DefaultWorkItem.CloseView(guid);
        }

        /// <summary>
        /// Applies the same view filter as AppendData but returns the first matching
        /// DockContainerController's verdict; no or empty data gives NoData, and no matching
        /// controller gives Ok.
        /// </summary>
        public static global::Services.JumpService.TryJumpResultArgs CanAppendData(IEnumerable<IDataContent> dataContents, Guid projectGuid, Guid viewGuid)
        {
            if (dataContents == null)
                return new global::Services.JumpService.TryJumpResultArgs(global::Services.JumpService.TryJumpResult.NoData);

            var collection = dataContents.ToList();

            if (collection.Count == 0)
                return new global::Services.JumpService.TryJumpResultArgs(global::Services.JumpService.TryJumpResult.NoData);

            foreach (var view in GetProjectViews(projectGuid))
            {
                if (viewGuid != Guid.Empty && view.Guid != viewGuid)
                    continue;

                var controller = view.Controller as DockContainerController;
                if (controller != null)
                {
                    return controller.CanDisplay(collection, DisplayMethod.CurrentlySelected);
                }
            }

            return global::Services.JumpService.TryJumpResultArgs.Ok;
        }
    }
}
