/*
 * Keeps the process-wide registry of open projects: creation, lookup by Guid, closing, tracking
 * which project is active and keeping project names unique. Projects live in both an observable
 * list (exposed to the UI) and a Guid dictionary; AddProject and RemoveProject change both under
 * one lock so they stay in step. Each lifecycle step is announced twice, through a .NET event and
 * through the matching Prism aggregator event. A selection in the main tree can switch the active
 * project. ProjectTaskCancellationService subscribes to creation and closing to give each project
 * a cancellation token that is cancelled when the project starts to close.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Infrastructure.DataTemplatesInjection;
using Data;
using Data.Files;
using Data.Models;
using Data.Store;
using Microsoft.Practices.Prism.Events;
using Infrastructure.Events.Project;
using Infrastructure.Events.Tree;
using Utils.Collections;

namespace Logic.Services.Project
{
    public static class ProjectService
    {
        /// <summary>
        /// Wait in milliseconds before the background collection that CloseProject starts.
        /// </summary>
        private const int PROJECT_CLOSE_MEM_CLEAR_DELAY = 3000;
        private const int PROJECT_CLOSE_MEM_NEXT_CLEAR_DELAY = 5000;

        /// <summary>
        /// Resolved once in the static constructor. All publish helpers and the tree-selection
        /// subscription depend on it.
        /// </summary>
        private static readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Same ProjectState instances as _guidsToProjects. The list gives order and change
        /// notification; the dictionary gives lookup by Guid.
        /// </summary>
        private static readonly global::Utils.Collections.ObservableList<ProjectState> _projects = new ObservableList<ProjectState>();
        private static readonly Dictionary<Guid, ProjectState> _guidsToProjects = new Dictionary<Guid, ProjectState>();

        /// <summary>
        /// Explicitly chosen active project. A null value lets the ActiveProject getter choose one
        /// lazily.
        /// </summary>
        private static ProjectState _active;
        /// <summary>
        /// Set while OnProjectPropertyChanged writes a deduplicated name, so the PropertyChanged
        /// raised by that write is ignored instead of being processed again.
        /// </summary>
        private static bool _changingName;

        public static event EventHandler<ProjectEventArgs> ProjectCreated;
        public static event EventHandler<ProjectEventArgs> ProjectClosing;
        public static event EventHandler<ProjectEventArgs> ProjectClosed;
        public static event EventHandler<ProjectEventArgs> ProjectLoaded;
        public static event EventHandler<ProjectEventArgs> ActiveProjectChanged;
        public static event EventHandler<ProjectEventArgs> ProjectCountChanged;

        /// <summary>
        /// Created anew at each type initialisation, so its value differs between runs and must not
        /// be persisted.
        /// </summary>
        public static readonly Guid SystemGuid = Guid.NewGuid();

        /// <summary>
        /// A missing aggregator throws here. The runtime then reports a TypeInitializationException
        /// on first use of ProjectService, and the type stays unusable for the rest of the process.
        /// </summary>
        static ProjectService()
        {
            _eventAggregator = ServiceManager.Get<IEventAggregator>();

            if (_eventAggregator == null)
            {
                throw new ArgumentException("IEventAggregator is missing");
            }

            _eventAggregator.GetEvent<MainTreeSelectionChangedEvent>().Subscribe(OnTreeNodeChanged);
        }

        /// <summary>
        /// Reacts only when a node becomes selected. The active project changes only if the node
        /// belongs to a known project other than the current one. Unknown ProjectIds are ignored.
        /// </summary>
        private static void OnTreeNodeChanged(TreeEventArgs args)
        {
            if (args.Node.IsSelected)
            {
                if (_active == null || _active.Guid != args.Node.ProjectId)
                {
                    ProjectState newProject;
                    if (_guidsToProjects.TryGetValue(args.Node.ProjectId, out newProject))
                    {
                        SetActive(newProject);
                    }
                }
            }
        }

        /// <summary>
        /// Registers the project before raising the created events, so handlers can already find it
        /// through GetProject and Projects.
        /// </summary>
        public static ProjectState CreateNewProject()
        {
            var newProject = new ProjectState(Guid.NewGuid());
            AddProject(newProject);
            OnProjectCreated(newProject);
            return newProject;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate Guid after the list has already received the
        /// project. ProjectCountChanged passes the project as sender, unlike the other events,
        /// which pass null.
        /// </summary>
        private static void AddProject(ProjectState newProject)
        {
            lock (_guidsToProjects)
            {
                _projects.Add(newProject);
                _guidsToProjects.Add(newProject.Guid, newProject);
            }

            newProject.PropertyChanged += OnProjectPropertyChanged;

            if (ProjectCountChanged != null)
            {
                ProjectCountChanged(newProject, new ProjectEventArgs(newProject));
            }
        }

        /// <summary>
        /// GetProject throws for an unknown Guid before anything is removed. The handler is
        /// detached so a closed project no longer takes part in name deduplication.
        /// </summary>
        private static void RemoveProject(Guid projectGuid)
        {
            var project = GetProject(projectGuid);
            lock (_guidsToProjects)
            {
                _projects.Remove(project);
                _guidsToProjects.Remove(project.Guid);
                project.PropertyChanged -= OnProjectPropertyChanged;
            }

            if (ProjectCountChanged != null)
            {
                ProjectCountChanged(project, new ProjectEventArgs(project));
            }
        }

        /// <summary>
        /// Runs for any property change of any registered project. It only acts when the sender's
        /// Name equals the name of another project. It then appends " #n", starting at 2, until the
        /// name is free. Example: others are named "Case" and "Case #2", and this project becomes
        /// "Case"; "Case #2" is taken, so the name becomes "Case #3".
        /// </summary>
        private static void OnProjectPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_changingName)
            {
                return;
            }

            var projectState = (ProjectState)sender;

            // The sender is excluded so that its own current name does not count as a clash.
            var namesList = Projects.Where(state => state.Guid != projectState.Guid).Select(state => state.Name).ToList();

            if (!namesList.Contains(projectState.Name))
            {
                return;
            }

            var counter = 2;
            while (true)
            {
                string newName = String.Format("{0} #{1}", projectState.Name, counter);

                if (!namesList.Contains(newName))
                {
                    _changingName = true;
                    projectState.Name = newName;
                    _changingName = false;
                    return;
                }

                counter++;
            }
        }

        /// <summary>
        /// Throwing variant for callers that expect the Guid to be registered. Use TryGetProject
        /// when absence is normal.
        /// </summary>
        public static ProjectState GetProject(Guid projectGuid)
        {
            ProjectState project;
            if (_guidsToProjects.TryGetValue(projectGuid, out project))
            {
                return project;
            }
            throw new ArgumentException("Invalid project identifier");
        }

        public static bool TryGetProject(Guid projectGuid, out ProjectState project)
        {
            if (_guidsToProjects.TryGetValue(projectGuid, out project))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Order matters. Closing handlers run while the project is still registered and not yet
        /// disposed, which is also when its cancellation token is cancelled. Removal follows
        /// disposal. If the closed project was active, the first remaining project becomes active,
        /// or null if none remain. Closed handlers then run, and memory is reclaimed in the
        /// background. Any exception stops the sequence and is swallowed, so later steps do not
        /// run.
        /// </summary>
        public static void CloseProject(Guid projectGuid)
        {
            try
            {
                var project = GetProject(projectGuid);
                OnProjectClosing(project);

                project.Dispose();
                RemoveProject(projectGuid);

                DataTemplateMetaDataLoader.Clear();

                if (_active == project)
                {
                    if (_projects.Count == 0)
                    {
                        SetActive(null);
                    }
                    else
                    {
                        SetActive(_projects[0]);
                    }
                }

                OnProjectClosed(project);
                Task.Factory.StartNew(ClearMemory, TaskCreationOptions.LongRunning);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Runs on a long-running task after a close. It waits 3000 ms and then collects. The
        /// second collection reclaims objects whose finalizers ran during WaitForPendingFinalizers.
        /// </summary>
        private static void ClearMemory()
        {
            Thread.Sleep(PROJECT_CLOSE_MEM_CLEAR_DELAY);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        private static void OnProjectCreated(ProjectState projectState)
        {
            if (ProjectCreated != null)
            {
                ProjectCreated(null, new ProjectEventArgs(projectState));
            }
            _eventAggregator.GetEvent<ProjectCreatedEvent>().Publish(new ProjectEventArgs(projectState));
        }

        private static void OnProjectClosing(ProjectState projectState)
        {
            if (ProjectClosing != null)
            {
                ProjectClosing(null, new ProjectEventArgs(projectState));
            }
            _eventAggregator.GetEvent<ProjectClosingEvent>().Publish(new ProjectEventArgs(projectState));
        }

        private static void OnProjectClosed(ProjectState projectState)
        {
            if (ProjectClosed != null)
            {
                ProjectClosed(null, new ProjectEventArgs(projectState));
            }
            _eventAggregator.GetEvent<ProjectClosedEvent>().Publish(new ProjectEventArgs(projectState));
        }

        private static void OnActiveProjectChanged(ProjectState projectState)
        {
            if (ActiveProjectChanged != null)
            {
                ActiveProjectChanged(null, new ProjectEventArgs(projectState));
            }
            _eventAggregator.GetEvent<ActiveProjectChangedEvent>().Publish(new ProjectEventArgs(projectState));
        }

        /// <summary>
        /// Loaded is set before notifying, so handlers already see the project in LoadedProjects
        /// and ActiveLoadedProject.
        /// </summary>
        public static void NewProjectLoaded(ProjectState projectState)
        {
            projectState.Loaded = true;

            if (ProjectLoaded != null)
            {
                ProjectLoaded(null, new ProjectEventArgs(projectState));
            }
            _eventAggregator.GetEvent<ProjectLoadedEvent>().Publish(new ProjectEventArgs(projectState));
        }

        #region Properties

        public static IReadOnlyObservableCollection<ProjectState> Projects
        {
            get
            {
                return _projects;
            }
        }

        public static int ProjectsCount
        {
            get
            {
                return _projects.Count;
            }
        }

        /// <summary>
        /// Lazy query re-evaluated on each enumeration against the live list.
        /// </summary>
        public static IEnumerable<ProjectState> LoadedProjects
        {
            get
            {
                return Projects.Where(p => p.Loaded);
            }
        }

        /// <summary>
        /// With no explicit choice, a single registered project is promoted to active on read,
        /// which raises ActiveProjectChanged from inside a getter. With zero or several projects
        /// the getter returns null.
        /// </summary>
        public static ProjectState ActiveProject
        {
            get
            {
                if (_active != null)
                {
                    return _active;
                }

                var count = _projects.Count;

                if (count == 0)
                {
                    return null;
                }

                if (count == 1)
                {
                    var nextProject = _projects.First();
                    return SetActive(nextProject);
                }
                return null;
            }
            set
            {
                SetActive(value);
            }
        }

        public static ProjectState ActiveLoadedProject
        {
            get { return ActiveProject == null || !ActiveProject.Loaded ? null : ActiveProject; }
        }
        
        /// <summary>
        /// Raises the change events even when the same project is set again, and for null.
        /// </summary>
        private static ProjectState SetActive(ProjectState project)
        {            
            _active = project;
            OnActiveProjectChanged(project);            
            return project;
        }

        /// <summary>
        /// Unlike ActiveProject, this still yields a project when several exist and none is active.
        /// </summary>
        public static ProjectState ActiveOrFirst
        {
            get { return ActiveProject ?? _projects.FirstOrDefault(); }
        }

        /// <summary>
        /// Finds the owning project by content. A Node matches when some tag in a project's
        /// TaggedFiles holds a node with the same Guid. A Model matches when a model collection of
        /// exactly the model's runtime type contains it. Projects are checked in list order and the
        /// first match wins. Entities of any other type, or with no match, fall back to
        /// ActiveProject, which may be null.
        /// </summary>
        public static ProjectState GetProjectByEntity(object entity)
        {
            Func<IModelCollection, bool> modelCollectionPredicate = null;
            Func<ITag, bool> tagPredicate = null;

            foreach (var p in Projects)
            {
                if (entity is Node)
                {
                    if (tagPredicate == null)
                    {
                        //predicate created only once
                        tagPredicate = g => g.Any(n => n.Guid == ((Node)entity).Guid);
                    }

                    if (!p.DataStore.TaggedFiles.Any(tagPredicate))
                    {
                        continue;
                    }
                    return p;
                }

                if (entity is Model)
                {
                    var type = entity.GetType();

                    //we can create predicate once because we check with type again on every model collection
                    if (modelCollectionPredicate == null)
                    {
                        modelCollectionPredicate = g => g.ModelType == type && g.Contains(entity);
                    }

                    if (!p.DataStore.Models.Any(modelCollectionPredicate))
                    {
                        continue;
                    }

                    return p;
                }
            }

            return ActiveProject;
        }

        #endregion

    }

    /// <summary>
    /// Gives each created project a CancellationTokenSource that is cancelled when the project
    /// starts closing. Initialize must run before projects are created; earlier projects get no
    /// source.
    /// </summary>
    public static class ProjectTaskCancellationService
    {
        #region Fields

        /// <summary>
        /// Keyed by ProjectState instance, so lookups depend on ProjectState's equality.
        /// </summary>
        private static readonly ConcurrentDictionary<ProjectState, CancellationTokenSource> ProjectsTokens;

        #endregion

        #region Ctor

        static ProjectTaskCancellationService()
        {
            ProjectsTokens = new ConcurrentDictionary<ProjectState, CancellationTokenSource>();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns CancellationToken.None, which never signals cancellation, for a null project or
        /// one without a registered source, including one already closing.
        /// </summary>
        public static CancellationToken GetToken(ProjectState projectState)
        {
            if (projectState == null)
            {
                return CancellationToken.None;
            }

            CancellationTokenSource cts;
            ProjectsTokens.TryGetValue(projectState, out cts);

            if (cts == null)
            {
                return CancellationToken.None;
            }

            return cts.Token;
        }

        #endregion

        #region Project Events Handlers

        private static void ProjectServiceProjectCreated(object sender, ProjectEventArgs e)
        {
            // A repeat creation notice for the same project keeps the existing source, so tokens
            // already handed out stay valid.
            ProjectsTokens.AddOrUpdate(e.ProjectState,
                                       p => new CancellationTokenSource(),
                                       (p, c) => c);
        }

        /// <summary>
        /// Removal comes before Cancel, so GetToken calls made from cancellation callbacks get
        /// CancellationToken.None rather than the cancelled token.
        /// </summary>
        private static void ProjectServiceProjectClosing(object sender, ProjectEventArgs e)
        {
            CancellationTokenSource cts;
            ProjectsTokens.TryRemove(e.ProjectState, out cts);

            if (cts != null)
            {
                cts.Cancel();
            }
        }

        #endregion

        #region Initialization

        public static void Initialize()
        {
            ProjectService.ProjectCreated += ProjectServiceProjectCreated;
            ProjectService.ProjectClosing += ProjectServiceProjectClosing;
        }

        #endregion
    }
}
