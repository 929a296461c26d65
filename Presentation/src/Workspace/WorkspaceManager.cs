/*
 * Holds application-wide workspace state as static members: the single DefaultWorkItem, the main
 * window, a busy counter and error display. Start-up needs CreateWorkspace before
 * InitializeWorkspace, since the thread caller and the main window both depend on the work item
 * created first. Closing the main window asks for confirmation when projects are open, saves the
 * layout and checks each project's session; after it closes, the application unloads and the
 * process exits. The SafeThread helpers run delegates on the work item's dispatcher thread, either
 * waiting or queued, and unhandled exceptions save a crash session before being shown in a window.
 */
using System;
using System.IO;
using System.Linq;
using System.Size4.Infrastructure.Chains;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Infrastructure.Performance;
using Commander;
using Common.WCF.Interfaces.Contracts;
using Data;
using DataFilesConfig;
using Logic.Services.Chain;
using Logic.Services.FileLoad;
using Logic.Services.Project;
using Logic.Sessions;
using Microsoft.Practices.Prism.Events;
using Logic.Services.Document;
using Logic.Services.Document.Search;
using Logic.Services.State;
using Logic.Services.Interfaces;
using Logic.Services.Project.Events;
using Presentation.Dialogs;
using Presentation.Interactive;
using Presentation.Services.DataDisplay;
using Presentation.Services.Document;
using Presentation.Services.Layout;
using Presentation.Workspace.Command;
using Presentation.Workspace.Trace;
using Services.Logger;
using Services.Messages;
using Interfaces.Services;
using Services.Trace;
using Zalvetor.Common.Resources.Common;
using Common.Resources;
using Presentation.Commands;
using WPFComponents;
using UFED;
using Presentation.Properties;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Infrastructure.Services;
using Presentation.Services.Session;
using Common.Services.Collections;
using Data.Store;
using Zalvetor.Common.Decryption.TomTom;
using Utils.Collections;
using TomTomUtil;
using WPFComponents.Localization;
using WPFComponents.TomTom;
using System.Windows.Controls;
using Logic.Services.ApplicationSettings;
using Presentation.Enums;
using Services.Application;
using Logic.Services.Search;
using Presentation.Core;
using Presentation.Help;
using Interfaces.Services.KeyboardShortcuts;
using Zalvetor.Common.Export.Interfaces.Local;
using Logic.Services.DataStoreService;
using Logic.Services.LicensingService;
using Logic.Services.CaseSetting;
using Common.Services.KeyboardShortcuts;
using Logic.Services.Cleanup;
using Zalvetor.Common.Export.Interfaces;
using Logic.Services.LocalFiles.FileDialog;
using Utilities.Collections;
using WPFComponents.Helpers;
using Common.Licensing;
using Presentation.Providers;
using Presentation.Providers.DisplayData;
using WPFComponents.Utils;
using Common.MapLibrary.Activation;
using WPFComponents.Commands;
using Presentation.Workspace.Timeline;
using Common.MapLibrary;
using Infrastructure.Events.Project;
using System.ComponentModel;
using Infragistics.Windows.DockManager;
using Presentation.Services;

namespace Presentation.Workspace
{
    public static class WorkspaceManager
    {
        /// <summary>
        /// Number of operations currently marked busy through Working; changed only with
        /// Interlocked.
        /// </summary>
        private static int _workCount;
        /// <summary>
        /// Created in CreateWorkspace; every SafeThread method goes through it, so they need
        /// CreateWorkspace to have run first.
        /// </summary>
        private static STAThreadCaller _staThreadCaller;

        /// <summary>
        /// Invoked when the default cases workitem is created
        /// </summary>
        public static event EventHandler DefaultWorkitemCreated;

        /// <summary>
        /// Invoked when the default cases workitem is unloaded
        /// </summary>
        public static event EventHandler DefaultWorkitemUnloaded;

        /// <summary>
        /// Gets the workspace.
        /// </summary>
        /// <value>The workspace.</value>
        public static DefaultWorkItem DefaultWorkItem { get; private set; }
            
        /// <summary>
        /// Gets or sets the main window.
        /// </summary>
        /// <value>The main window.</value>
        public static MainWindow MainWindow { get; set; }

        /// <summary>
        /// From the first use of this class, error requests raised through MessageService are shown
        /// through ShowError.
        /// </summary>
        static WorkspaceManager()
        {
            MessageService.OnShowError += OnShowError;
        }

        /// <summary>
        /// Sets the given window's owner to be the main window. This is important as WPF forms are used via WindowsFormsIntegration which ignores the native owners concept that we use to bind the lifetime of forms to one another by binding them to the main window.
        /// </summary>
        /// <param name="window">The window to register with the main window as an owner.</param>
        public static void SetMainFormAsOwner(Window window)
        {
            window.Owner = Application.Current.MainWindow;
        }

        /// <summary>
        /// Creates and sets its owner to the main window. This is important as WPF forms are used via WindowsFormsIntegration which ignores the native owners concept that we use to bind the lifetime of forms to one another by binding them to the main window.
        /// </summary>
        /// <typeparam name="T">Type of window to create.</typeparam>
        public static T CreateWindow<T>() where T : Window, new()
        {
            var window = new T();
            SetMainFormAsOwner(window);
            return window;
        }

        public static void InitializeIO()
        {
            UIMessageHandler.Initialize();
        }
            
        /// <summary>
        /// Creates the workspace singleton
        /// </summary>
        public static void CreateWorkspace()
        {
            // Must come before InitializeWorkspace and any SafeThread call; the work item's
            // dispatcher becomes the thread those calls target.
            DefaultWorkItem = new DefaultWorkItem();
            _staThreadCaller = new STAThreadCaller(DefaultWorkItem);
        }

        /// <summary>
        /// Loads the default workspace and initializes the UI.
        /// </summary>
        public static void InitializeWorkspace()
        {
            // The work item is fully set up and listeners are notified before the main window is
            // created and given the item as content and data context.
            DefaultWorkItem.InitializeWorkspace();

            if (DefaultWorkitemCreated != null)
                DefaultWorkitemCreated(null, EventArgs.Empty);

            MainWindow = new MainWindow { Title = ServiceManager.Get<ApplicationService>().Product + " " + ServiceManager.Get<ApplicationService>().Version };
            MainWindow.Closed += MainWindowClosed;
            MainWindow.Closing += MainWindowClosing;

            MainWindow.Content = DefaultWorkItem;
            MainWindow.DataContext = DefaultWorkItem;
            // Later title changes on the work item, such as license-driven refreshes, are copied
            // to the window.
            DefaultWorkItem.TitleChanged += DefaultWorkItemTitleChanged;
        }

        static void DefaultWorkItemTitleChanged(object sender, EventArgs e)
        {
            // Invoke blocks the raising thread until the window title has been updated on the
            // window's thread.
            MainWindow.Dispatcher.Invoke(
                                         new Action(
                                                    () =>
                                                    {
                                                        MainWindow.Title = DefaultWorkItem.Title;
                                                    }));
        }

        /// <summary>
        /// Answering No to the quit warning cancels closing and skips the layout save. A failed
        /// layout save is only traced, so closing goes on. Projects are copied to an array first,
        /// so the loop is unaffected if a session check changes the project collection.
        /// </summary>
        private static void MainWindowClosing(object sender, CancelEventArgs e)
        {
            if (ProjectService.ProjectsCount > 0 &&
                MessageBox.Show(ResourceService.GetString("QuitWarning"),
                ResourceService.GetString("GlobalWarning"), MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
            {
                e.Cancel = true;
                return;
            }
            try
            {
                LayoutService.SaveUserLayout();
            }
            catch (System.Exception ex)
            {
                TraceService.Trace(TraceLevel.Warning, "Failed to save user layout: {0}", ex.Message);
            }
            foreach (ProjectState project in ProjectService.Projects.ToArray())
            {
                SessionService.CheckProject(project);
            }

        }

        public static void UnloadApplication()
        {
            // Listeners of DefaultWorkitemUnloaded run before the cleanup service does its
            // application-close work.
            UnloadWorkspace();

            ServiceManager.Get<CleanupService>().CleanupOnApplicationClose();

        }

        /// <summary>
        /// Any error from unloading is swallowed, and the finally block exits the process with code
        /// 0, so the application ends even when cleanup throws.
        /// </summary>
        private static void MainWindowClosed(object sender, EventArgs e)
        {
            try
            {
                UnloadApplication();
                TraceService.Trace(TraceLevel.Info, string.Format("Program End {0}", DateTime.Now.ToString("dd-MMM-yy HH:mm:ss")));
            }
            catch
            {
            }
            finally
            {
                Environment.Exit(0);
            }
        }

        private static void OnShowError(string title, string message, bool mustTerminate)
        {
            ShowError(title, message, mustTerminate);
        }

        public static void UnloadWorkspace()
        {
            if (DefaultWorkitemUnloaded != null)
                DefaultWorkitemUnloaded(null, EventArgs.Empty);
        }

        /// <summary>
        /// If the WPF error window cannot be created or shown, a Windows Forms message box on the
        /// default desktop shows the same title and text instead.
        /// </summary>
        public static void ShowError(string title, string text, bool mustTerminate)
        {
            try
            {
                using (var window = new ErrorWindow(title, text, mustTerminate))
                    window.ShowDialog();
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(text, title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        public static void ShowException(Exception e, string title, bool mustTerminate)
        {
            try
            {
                using (var exceptionWindow = new ExceptionWindow(e, title, mustTerminate))
                    exceptionWindow.ShowDialog();
            }
            catch
            {
                // A null exception gets a fixed fallback text instead of calling ToString on it.
                var exceptionText = (e != null) ? e.ToString() : "Unknown error occurred. Can't get exception string";
                System.Windows.Forms.MessageBox.Show(exceptionText, title, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Registers the exception message box to all events of unhandled exception in the application
        /// </summary>
        public static void RegisterExceptionBoxForUnhandledExceptions()
        {
            // Covers both exceptions escaping the UI dispatcher and those from any thread of the
            // app domain.
            Application.Current.DispatcherUnhandledException += CurrentDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += OnAppDomainException;
        }

        static void CurrentDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Save the current session for crash recovery.
            SessionManager.SaveCrashedSession(SaveSessionCommand.PrepareProjectSearches());
            ShowException(e.Exception, null, false);
        }

        /// <summary>
        /// Handles the execution arguments for the program
        /// </summary>
        /// <param name="args">The args for execution.</param>
        public static void HandleArguments(string[] args)
        {
            // Only the first argument is used, and only when it names an existing file; opening
            // runs on a new thread because it first waits for other work to finish.
            if (args.Length > 0)
            {
                // Possibly file path
                string path = args[0];
                if (File.Exists(path))
                {
                    var thread = new Thread(OpenProject);
                    thread.Start(path);
                }
            }
        }

        /// <summary>
        /// Polls every 10 ms on this background thread until no file load, chain or advanced open
        /// is running, then opens the file with the loader found for the path; with no loader, an
        /// unsupported-file message box is shown.
        /// </summary>
        private static void OpenProject(object obj)
        {
            while (FileLoadService.IsLoading || ChainService.IsChainRunning || OpenAdvancedCommand.IsRunning)
            {
                Thread.Sleep(10);
            }

            string path = obj as string;
            FileLoaderDescriptor fileLoaderDescriptor = FileLoadService.GetLoaderDescriptor(path);
            if (fileLoaderDescriptor != null)
            {
                new OpenFileCommand(path, fileLoaderDescriptor.Guid).Run();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandNotSupportedFile", path), ResourceService.GetString("PresentationWorkspaceCommandUnsupportedFile"));
            }
        }

        static void OnAppDomainException(object sender, UnhandledExceptionEventArgs e)
        {
            // Save the current session for crash recovery.
            SessionManager.SaveCrashedSession(SaveSessionCommand.PrepareProjectSearches());
            // The cast gives null for a non-Exception object, which ShowException handles;
            // IsTerminating is passed as mustTerminate so the window reflects whether the runtime
            // will end the process.
            ShowException(e.ExceptionObject as Exception, "Unhandled exception", e.IsTerminating);
        }
            
        /// <summary>
        /// True when the caller is not on the application's dispatcher thread.
        /// </summary>
        public static bool InvokeRequired
        {
            get
            {
                return !Application.Current.CheckAccess();
            }
        }

        /// <summary>
        /// The delegate's result comes back as object from the dispatcher or DynamicInvoke and is
        /// cast to R; a function returning 5 yields a boxed 5 unboxed to int.
        /// </summary>
        public static R SafeThreadFunction<R>(Func<R> method)
        {
            return (R)_staThreadCaller.Call(method, null);
        }

        public static R SafeThreadFunction<A, R>(Func<A, R> method, A arg1)
        {
            return (R)_staThreadCaller.Call(method, new object[] { arg1 });
        }

        public static R SafeThreadFunction<A, B, R>(Func<A, B, R> method, A arg1, B arg2)
        {
            return (R)_staThreadCaller.Call(method, new object[] { arg1, arg2 });
        }

        /// <summary>
        /// Waits until the delegate has run on the work item's thread.
        /// </summary>
        public static void SafeThreadCall(Action method)
        {
            _staThreadCaller.Call(method, null);
        }

        public static void SafeThreadCall<A>(Action<A> method, A arg1)
        {
            _staThreadCaller.Call(method, new object[] { arg1 });
        }

        public static void SafeThreadCall<A, B>(Action<A, B> method, A arg1, B arg2)
        {
            _staThreadCaller.Call(method, new object[] { arg1, arg2 });
        }

        public static void SafeThreadCall<A, B, C>(Action<A, B, C> method, A arg1, B arg2, C arg3)
        {
            _staThreadCaller.Call(method, new object[] { arg1, arg2, arg3 });
        }

        /// <summary>
        /// Returns at once; the delegate runs later on the work item's dispatcher, and its
        /// exceptions do not come back to the caller.
        /// </summary>
        public static void SafeThreadAsyncCall(Action method)
        {
            _staThreadCaller.BeginCall(method, new object[] { });
        }

        public static void SafeThreadAsyncCall<A>(Action<A> method, A arg1)
        {
            _staThreadCaller.BeginCall(method, new object[] { arg1 });
        }

        public static void SafeThreadAsyncCall<A, B>(Action<A, B> method, A arg1, B arg2)
        {
            _staThreadCaller.BeginCall(method, new object[] { arg1, arg2 });
        }

        public static void SafeThreadAsyncCall<A, B, C>(Action<A, B, C> method, A arg1, B arg2, C arg3)
        {
            _staThreadCaller.BeginCall(method, new object[] { arg1, arg2, arg3 });
        }

        /// <summary>
        /// Runs delegates on the thread that owns the given dispatcher object: directly when the
        /// caller is already on it, otherwise through the dispatcher, waiting or queued.
        /// </summary>
        private sealed class STAThreadCaller
        {
            private readonly DispatcherObject _dispatcherObject;

            public STAThreadCaller(DispatcherObject control)
            {
                if (control == null)
                {
                    throw new ArgumentNullException("control");
                }
                _dispatcherObject = control;
            }

            public object Call(Delegate method, object[] arguments)
            {
                if (method == null)
                {
                    throw new ArgumentNullException("method");
                }

                if (_dispatcherObject.Dispatcher.Thread != Thread.CurrentThread)
                {
                    // Dispatcher.Invoke waits for the delegate on the owning thread and returns
                    // its result.
                    return _dispatcherObject.Dispatcher.Invoke(method, arguments);
                }
                // DynamicInvoke wraps an exception thrown by the delegate in a
                // TargetInvocationException.
                return method.DynamicInvoke(arguments);
            }

            public void BeginCall(Delegate method, object[] arguments)
            {
                if (method == null)
                {
                    throw new ArgumentNullException("method");
                }

                try
                {
                    // An InvalidOperationException from queuing is traced and logged instead of
                    // reaching the caller.
                    _dispatcherObject.Dispatcher.BeginInvoke(method, arguments);
                }
                catch (InvalidOperationException ex)
                {
                    TraceService.Trace(TraceLevel.Error, "Error in SafeThreadAsyncCall: " + ex.Message);
                    ServiceLog.Error(ex);
                }
            }
        }

        /// <summary>
        /// Nesting counter: setting true increments, setting false decrements, and only the 0 to 1
        /// step shows the wait cursor while only the 1 to 0 step clears it. Two overlapping loads
        /// move the count 1, 2, 1, 0, changing the cursor on the first and last step only. Each
        /// true must be matched by one false, or the cursor stays busy.
        /// </summary>
        internal static bool Working 
        {
            get 
            {
                return _workCount > 0;
            }
            set 
            {
                if (value)
                {
                    if (Interlocked.Increment(ref _workCount) == 1)
                    {
                        WorkspaceManager.SafeThreadCall(() => Application.Current.MainWindow.Cursor = Cursors.Wait);
                    }
                }
                else
                {
                    if (Interlocked.Decrement(ref _workCount) == 0)
                    {
                        WorkspaceManager.SafeThreadCall(() => Application.Current.MainWindow.Cursor = null);
                    }
                }
            }
        }

        public static System.Windows.Forms.IWin32Window MainOwner { get { return null; } }

        /// <summary>
        /// Wraps MainWindow for Windows Forms calls that take an owner; each read builds a new
        /// wrapper.
        /// </summary>
        public static System.Windows.Forms.IWin32Window MainWindowWin32 { get { return new Wpf32Window(MainWindow); } }
    }
}
