/*
 * Builds the main workspace item: it creates the docked view, wires the trace, status bar and
 * welcome panes, loads the saved user layout, registers UI services and hooks file load events to
 * the status bar and busy cursor. InitializeWorkspace does this setup in that order after
 * construction, then subscribes to license changes so the title is rebuilt from product and
 * version. Each title refresh may start a background task that offers map activation once, guarded
 * by a lock and a flag. Global search visibility follows the project count through a change event
 * that may arrive on any thread.
 */
using System;
using System.Windows.Threading;
using Interfaces.Services;
using Logic.Services.LicensingService;
using Presentation.Providers.DisplayData.ProviderEditor.UI;
using Presentation.Providers;
using Logic.Services.Cleanup;
using Common.Services.Collections;
using WPFComponents.Utils;
using Microsoft.Practices.Prism.Events;
using Logic.Services.KeyboardShortcuts;
using WPFComponents.JumpBox;
using Logic.Services.Cases.SpellCheck;
using Presentation.Workspace.Timeline;
using Zalvetor.Common.Services.Infrastructure;
using Presentation.Services.DataDisplay;
using Presentation.Core;
using Presentation.Services.Document;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Logic.Services.Command;
using Presentation.Workspace.Command;
using Presentation.Services;
using Zalvetor.Common.Resources.Common;
using Presentation.Workspace.Trace;
using Logic.Services.Project;
using Infrastructure.Events.Project;
using Presentation.Services.Layout;
using Presentation.Dialogs;
using Common.Resources;
using Logic.Services.FileLoad;
using Presentation.Interactive;
using Logic.Services.State;
using Presentation.Enums;
using Presentation.Providers.DisplayData;
using Presentation.Services.Session;
using Logic.Services.Availability;
using System.IO;
using Presentation.Workspace.DataPool;
using System.Windows;
using Zalvetor.Common.Export.Interfaces;
using Common.Licensing;
using Common.MapLibrary.Activation;
using Common.MapLibrary.Services;
using Common.WPF.Services;
using Presentation.Commands;
using HuntingCenter.Infrastructure.Commands;
using WPFComponents;
using Data;
using Logic.Services.ApplicationSettings;
using Presentation.Workspace.Dumpers.Modeless;
using Presentation.Workspace;
using WPFComponents.Controls;
using WPFComponents.ViewModels;
using UFED;
using Infragistics.Windows.DockManager;
using Data.Files;
using Services.Application;
using Services.Logger;
using Services.Trace;
using Logic.Services.Search;
using Interfaces.Controls.Infragistics;
using WPFComponents.Controls.Infragistics;
using WPFComponents.Localization;
using UFED.Events.Impl;
using System.Threading;
using Presentation.User;
using Logic.Services.Document;
using Logic.Services.Cases.OptionalFeatures;
using Infrastructure.Events.ApplicationSettings;
using Logic.Services.AutomationWizardService;
using Presentation.Activation;
using WPFComponents.Notifications;
using System.Threading.Tasks;
using System.Windows.Controls;
using ICSharpCode.SharpZipLib.Core;
using System.Windows.Media.Animation;
using ICSharpCode.SharpZipLib.Zip;
using Logic.Export;
using Zalvetor.Common.Export.Interfaces.Local;
using Infrastructure.Events.Cases.Documents;
using Utilities.Collections;

namespace Presentation.Workspace
{
    public class DefaultWorkItem : AbstractWorkItem<IController>
    {
        /// <summary>
        /// Kept in a field after registration with the license service; the listener is built with
        /// RefreshTitleText as its callback.
        /// </summary>
        private License.LicenseWeakEventListener _licenseWeakEventListener;
        private DefaultWorkItemView _defaultWorkItemView;

        public ContentPane TraceViewPane { get; set; }

        public ContentPane WelcomeScreenPane { get; set; }

        public TraceViewModel TraceView { get; set; }
        public TabGroupPane DocumentTabGroupPane { get; set; }

        public WelcomeViewContent WelcomeScreen { get; set; }

        /// <summary>
        /// Cleared once the map activation command is dispatched, so later title refreshes stop
        /// starting the check.
        /// </summary>
        private bool _showMapActivationWindow = true;
        /// <summary>
        /// Lock object serializing ShowMapActivation runs, which can overlap because each title
        /// refresh may start one on its own task.
        /// </summary>
        private object _showMapActivationWindowSync = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultWorkItem"/> class.
        /// </summary>
        public DefaultWorkItem()
        {
            // Subscribed at construction, so global search visibility tracks the project count
            // even before InitializeWorkspace runs.
            ProjectService.ProjectCountChanged += ProjectService_ProjectCountChanged;
        }
        
        /// <summary>
        /// Runs on a task started by RefreshTitleText. It offers activation only outside reader
        /// mode, while the flag is set, the Maps feature is not expired, activation state is null,
        /// the network check passes and no license window is open. The command is run on the UI
        /// thread through Dispatcher.Invoke, and any exception is logged here because nothing
        /// observes the task.
        /// </summary>
        private void ShowMapActivation()
        {
            bool lockTaken = false;
            object lockTakenSync = _showMapActivationWindowSync;

            try
            {
                if (ServiceManager.Get<ApplicationService>().IsUFEDReader)
                {
                    return;
                }
                lockTaken = false;
                try
                {
                    // Monitor.Enter with a ref flag lets the finally block release the lock only
                    // if it was really acquired.
                    Monitor.Enter(lockTakenSync, ref lockTaken);
                    if (_showMapActivationWindow &&
                        !ServiceManager.Get<ILicenseService>().IsFeatureExpired(
                            "Maps"))
                    {
                        if (MapActivationService.IsActivated == null && NetworkService.CheckNetworkStatus())
                        {
                            // Returning here leaves the flag set, so a later title refresh tries
                            // again once the license window is closed.
                            if (ServiceManager.Get<ILicenseService>().IsLicenseWindowOpen())
                                return;

                            if (ApplicationCommands.ActivateMapCommand.CanExecute(null))
                            {
                                // Cleared before dispatching and under the lock, so the command is
                                // started at most once for this item, even if Execute throws.
                                _showMapActivationWindow = false;
                                Application.Current.Dispatcher.Invoke(new Action<object>(ApplicationCommands.ActivateMapCommand.Execute), new object());
                            }
                        }
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(lockTakenSync);
                    }
                }
            }
            catch (Exception ex)
            {
                ServiceLog.Error(ex);
            }
        }

        /// <summary>
        /// The event can come from a non-UI thread, and the dependency property must be set on the
        /// dispatcher thread, so the update is queued there when CheckAccess fails.
        /// </summary>
        void ProjectService_ProjectCountChanged(object sender, ProjectEventArgs e)
        {
            if (CheckAccess())
            {
                // Closing the last project drops ProjectsCount to 0 and hides global search;
                // opening one makes it visible again.
                IsGlobalSearchVisible = ProjectService.ProjectsCount > 0;
            }
            else
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    IsGlobalSearchVisible = ProjectService.ProjectsCount > 0;
                }));
            }
        }

        /// <summary>
        /// Order matters: the view must exist before its panes are read, and the layout service
        /// needs the dock manager before a saved layout can be applied to it.
        /// </summary>
        private void InitializeUI()
        {
            _defaultWorkItemView = new DefaultWorkItemView();

            DockManager = _defaultWorkItemView.DockManager;

            TraceViewController = ViewControllerFactory.Create<TraceViewContent, TraceViewController>(this);
            TraceViewPane = _defaultWorkItemView.TraceViewPane;
            StatusStrip = _defaultWorkItemView.StatusBarView;
            TraceViewPane.Content = TraceViewController.ViewContent;

            DocumentTabGroupPane = _defaultWorkItemView.DocumentPane;

            WelcomeScreen = new WelcomeViewContent { WorkItem = this };
            WelcomeScreenPane = _defaultWorkItemView.welcomeScreenPane;
            WelcomeScreenPane.Content = WelcomeScreen;

            // In reader mode the trace view stays hidden.
            if (ServiceManager.Get<ApplicationService>().IsUFEDReader)
            {
                TraceViewController.ViewContent.IsVisible = false;
            }

            LayoutService.Initialize(DockManager);
            // A layout load failure is traced as fatal and rethrown, so setup stops before Content
            // is assigned and before Initialize runs.
            try
            {
                LayoutService.LoadUserLayout();
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Fatal, "Failed to load layout: {0}", ex.Message);
                throw;
            }

            Content = _defaultWorkItemView;
            Initialize();
        }
        
        /// <summary>
        /// Gets the trace view controller.
        /// </summary>
        /// <value>The trace view controller.</value>
        public TraceViewController TraceViewController { get; private set; }

        /// <summary>
        /// Gets the status strip.
        /// </summary>
        /// <value>The status strip.</value>
        public StatusBarView StatusStrip { get; private set; }

        /// <summary>
        /// Initializes the workspace.
        /// </summary>
        public void InitializeWorkspace()
        {
            // InitializeUI must run before the services are hooked up, because the file load
            // handlers write to StatusStrip, which InitializeUI assigns.
            InitializeUI();
            InitializeUIServices();
            RecoveryManager.Initialize();

            // License changes rebuild the title, and each rebuild may also trigger the map
            // activation check.
            _licenseWeakEventListener = new License.LicenseWeakEventListener(RefreshTitleText);
            ServiceManager.Get<ILicenseService>().RegisterWeakEvent(_licenseWeakEventListener);
        }

        /// <summary>
        /// When called off the UI thread it re-invokes itself there synchronously and returns. The
        /// title joins product and version with a space, so product "X" with version "1.2" gives "X
        /// 1.2". While the activation flag is set, the activation check is started on a task so its
        /// network and license queries do not block the UI thread.
        /// </summary>
        public void RefreshTitleText()
        {
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(RefreshTitleText));
                return;
            }
            Title = ServiceManager.Get<ApplicationService>().Product + " " + ServiceManager.Get<ApplicationService>().Version;
            if (_showMapActivationWindow)
            {
                Task.Factory.StartNew(ShowMapActivation);
            }
        }

        /// <summary>
        /// Initializes the UI services.
        /// </summary>
        private void InitializeUIServices()
        {
            // The prompts factory hands back the shared Prompts.Instance, while the session
            // factory builds a new object each time it is called.
            ServiceManager.Register<IPromptsService>(() => Prompts.Instance);
            ServiceManager.Register<IPresentationSessionService>(() => new PresentationSessionService());
            DataDisplayService.Initialize();
            DocumentService.Initialize();
            // Load start and finish pair up through WorkspaceManager.Working, a busy counter: each
            // start raises it, and either a loaded or an error event lowers it again.
            FileLoadService.FileLoadStarted += OnFileLoadStarted;
            FileLoadService.FileLoaded += OnFileLoaded;
            FileLoadService.FileLoadError += OnFileLoadError;
            FileLoadService.LoadStatusChanged += RefreshAll;
         }

        /// <summary>
        /// Called when the Load started.
        /// </summary>
        private void OnFileLoadStarted(EventArgs e)
        {
            WorkspaceManager.Working = true;
            // Progress shows the reading message at 0 of 1 until a loaded or error event hides it.
            StatusStrip.DisplayProgress(ResourceService.GetString("PresentationWorkspaceDefaultWorkItemReadingFileContents"), 0, 1);
        }

        /// <summary>
        /// Called when the file is loaded.
        /// </summary>
        private void OnFileLoaded(FileLoadEventArgs e)
        {
            StatusStrip.HideProgress();
            WorkspaceManager.Working = false;
        }

        /// <summary>
        /// Called when the file load has error.
        /// </summary>
        private void OnFileLoadError(EventArgs e)
        {
            // Mirrors the loaded case so the busy count is released on failure too; without it the
            // wait cursor would stay on.
            StatusStrip.HideProgress();
            WorkspaceManager.Working = false;
        }

        /// <summary>
        /// IsGlobalSearchVisible Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsGlobalSearchVisibleProperty =
            DependencyProperty.Register("IsGlobalSearchVisible", typeof(bool), typeof(DefaultWorkItem),
                new UIPropertyMetadata(false));

        /// <summary>
        /// Gets or sets the IsGlobalSearchVisible property.  
        /// </summary>
        public bool IsGlobalSearchVisible
        {
            // Backed by the dependency property, which defaults to false, so view bindings see
            // each change; it must be set on the UI thread.
            get { return (bool)GetValue(IsGlobalSearchVisibleProperty); }
            set { SetValue(IsGlobalSearchVisibleProperty, value); }
        }

        /// <summary>
        /// Refresh all data structures caches
        /// </summary>
        public void RefreshAll()
        {
              
        }
    }
}
