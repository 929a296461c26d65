/*
 * Builds the main workspace window: it sets up the dock layout, trace pane, welcome screen, status
 * bar and the services the UI needs, then follows project and file-load events.
 * InitializeWorkspace drives setup in order: UI first, then UI services, recovery, and the
 * license-driven title refresh. Project and trace events may arrive on other threads, so their
 * handlers marshal onto the work item's dispatcher before touching UI state. File-load events
 * toggle the status bar progress and the workspace's busy flag.
 */
using System;
using System.Windows;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Infragistics.Windows.DockManager;
using Interfaces.Services;
using WPFComponents.Controls;
using WPFComponents.Core;
using WPFComponents.Services.Layout;
using Logic.Services.FileLoad;
using WPFComponents.Services.DataDisplay;
using WPFComponents.Services.Document;
using WPFComponents.Services.Session;
using WPFComponents.Workspace.Trace;
using WPFComponents.ViewModels;

namespace WPFComponents.Workspace
{
    using System.Windows.Threading;
    using Common.Licensing.License;
    using Logic.Services.Project;
    using global::Services.Application;
    using TraceLevel = global::Services.Trace.TraceLevel;
    using TraceService = global::Services.Trace.TraceService;

    public class DefaultWorkItem : AbstractWorkItem<IController>
    {
        public ContentPane TraceViewPane { get; set; }
        public ContentPane WelcomeScreenPane { get; set; }
        public TraceViewModel TraceView { get; set; }
        public TabGroupPane DocumentTabGroupPane { get; set; }
        public WelcomeViewContent WelcomeScreen { get; set; }

        /// <summary>
        /// Backs IsGlobalSearchVisible. It starts false and becomes true whenever at least one
        /// project is loaded.
        /// </summary>
        public static readonly DependencyProperty IsGlobalSearchVisibleProperty = DependencyProperty.Register(
            "IsGlobalSearchVisible",
            typeof (bool),
            typeof (DefaultWorkItem),
            new UIPropertyMetadata(false));
     
        private LicenseWeakEventListener _licenseWeakEventListener;
        private DefaultWorkItemView _defaultWorkItemView;
        private global::Services.Interaction.IInteractionService _interactions;
    
        /// <summary>
        /// Subscribes to project count changes at construction, before any UI exists. It also
        /// merges the shared view resources into the application so later views can resolve them.
        /// </summary>
        public DefaultWorkItem()
        {
            ProjectService.ProjectCountChanged += ProjectService_ProjectCountChanged;
        
            var dict = Application.LoadComponent(new Uri(@"/WPFComponents;component/Resources/Views.xaml", UriKind.Relative)) as ResourceDictionary;
            Application.Current.Resources.MergedDictionaries.Add(dict);
        }

        private void ProjectService_ProjectCountChanged(object sender, Infrastructure.Events.Project.ProjectEventArgs e)
        {
            // Updates directly when called on this object's thread; otherwise it queues the same
            // update on its dispatcher, since a dependency property can only be set on its owning
            // thread. For example, if the count goes from 0 to 1 on a worker thread, the queued
            // call sets the flag to true.
            if (CheckAccess())
            {
                IsGlobalSearchVisible = ProjectService.ProjectsCount > 0;
            }
            else
            {
                Dispatcher.BeginInvoke( new Action(() => {
                    IsGlobalSearchVisible = ProjectService.ProjectsCount > 0;
                }));
            }
        }

        private void InitializeUI()
        {
            // This is registered before the Get call below, which resolves it.
            ServiceManager.Register<global::Services.Interaction.IInteractionService>(() => new global::Services.Interaction.InteractionService());

            _defaultWorkItemView = new DefaultWorkItemView();
            // DockManager has to be set before LayoutService.Initialize uses it.
            DockManager = _defaultWorkItemView.DockManager;

            TraceViewController = ViewControllerFactory.Create<TraceViewContent, TraceViewController>(this);
            // The lines traced before the view existed come first; later ones may come from any
            // thread, and the view's list is changed on this work item's thread.
            foreach (var item in TraceService.GetUntracedItems())
            {
                TraceViewController.AddTraceMessage(item.TraceLevel, item.Message);
            }
            TraceService.TraceEvent += (level, message) => Dispatcher.BeginInvoke(new Action(() => TraceViewController.AddTraceMessage(level, message)));

            TraceViewPane = _defaultWorkItemView.TraceViewPane;
            StatusStrip = _defaultWorkItemView.StatusBarView;

            TraceViewPane.Content = TraceViewController.ViewContent;

            _interactions = ServiceManager.Get<global::Services.Interaction.IInteractionService>();
            
            DocumentTabGroupPane = _defaultWorkItemView.DocumentPane;

            WelcomeScreen = new WelcomeViewContent() { WorkItem = this };
            WelcomeScreenPane = _defaultWorkItemView.welcomeScreenPane;
            WelcomeScreenPane.Content = WelcomeScreen;

            if (WorkspaceManager.IsUFEDReader)
            {
                // When IsUFEDReader is set, the trace view is hidden, though trace messages are
                // still added to it.
                TraceViewController.ViewContent.IsVisible = false;
            }
            
            LayoutService.Initialize(DockManager);
          
            try
            {
                // A layout failure is traced and rethrown, so Content is never set and Initialize
                // is not run.
                LayoutService.LoadUserLayout();
            }
            catch(Exception exc)
            {
                TraceService.Trace(TraceLevel.Error, "Failed to load layout: {0}", exc.Message);

                throw;
            }

            Content = _defaultWorkItemView;

            Initialize();
        }

        public global::Services.Interaction.IInteractionService Interactions
        {
            get { return _interactions; }
            private set { _interactions = value; }
        }

        public TraceViewController TraceViewController { get; private set; }
        public StatusBarView StatusStrip { get; private set; }

        public void InitializeWorkspace()
        {
            // The order matters: InitializeUIServices hooks file-load handlers that use
            // StatusStrip, which InitializeUI sets.
            InitializeUI();
            InitializeUIServices();
            RecoveryManager.Initialize();

            // The field keeps the listener alive for the work item's lifetime. The license service
            // receives it through RegisterWeakEvent, so the service can call RefreshTitleText
            // through it.
            _licenseWeakEventListener = new LicenseWeakEventListener(RefreshTitleText);
            ServiceManager.Get<ILicenseService>().RegisterWeakEvent(_licenseWeakEventListener);
        }

        /// <summary>
        /// Refreshes the title text: application name and version
        /// </summary>
        public void RefreshTitleText()
        {
            // Joins the two values with a space; for example, product "App" and version "1.0" give
            // "App 1.0".
            Title = ServiceManager.Get<ApplicationService>().Product + " " + ServiceManager.Get<ApplicationService>().Version;
        }

        void InitializeUIServices()
        {
            ServiceManager.Register<IPromptsService>(()=> Interactive.Prompts.Instance);
            ServiceManager.Register<IPresentationSessionService>(() => new PresentationSessionService());

            DataDisplayService.Initialize();
            DocumentService.Initialize();

            FileLoadService.FileLoadStarted += OnFileLoadStarted;
            FileLoadService.FileLoaded += OnFileLoaded;
            FileLoadService.FileLoadError += OnFileLoadError;
            FileLoadService.LoadStatusChanged += RefreshAll;
        }

        /// <summary>
        /// Shows progress as 0 of 1 with a reading message and marks the workspace busy until a
        /// loaded or error event arrives.
        /// </summary>
        private void OnFileLoadStarted(EventArgs e)
        {
            WorkspaceManager.Working = true;
            StatusStrip.DisplayProgress(Common.Resources.ResourceService.GetString("PresentationWorkspaceDefaultWorkItemReadingFileContents"), 0, 1);
        }

        private void OnFileLoaded(FileLoadEventArgs e)
        {
            StatusStrip.HideProgress();
            WorkspaceManager.Working = false;
        }

        /// <summary>
        /// Clears progress and the busy flag just as a successful load does, so a failed load does
        /// not leave the workspace marked as working.
        /// </summary>
        private void OnFileLoadError(EventArgs e)
        {
            StatusStrip.HideProgress();
            WorkspaceManager.Working = false;
        }

        public bool IsGlobalSearchVisible
        {
            get { return (bool)GetValue(IsGlobalSearchVisibleProperty); }
            set { SetValue(IsGlobalSearchVisibleProperty, value); }
        }

        public void RefreshAll()
        {
        }
    }
}
