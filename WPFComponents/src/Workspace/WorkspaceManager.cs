/*
 * Coordinates the WPF application shell: it builds the default work item and main window, keeps
 * project settings in step with the views configuration, runs the close and restart sequence, and
 * shows error dialogs. It also marshals delegates onto the work item's dispatcher thread. The
 * calls must come in order: CreateWorkspace creates DefaultWorkItem and the thread caller, and
 * InitializeWorkspace then builds MainWindow around that work item. Every SafeThread method
 * depends on the caller that CreateWorkspace makes. The static fields and properties
 * (DefaultWorkItem, MainWindow, RestartRequired and the work counter) are shared by all handlers
 * across threads.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Common.MapLibrary.Services;
using Common.Resources;
using Common.WPF.Services;
using Data;
using Interfaces.Services;
using Logic.Services.Chain;
using Logic.Services.Cleanup;
using Logic.Services.FileLoad;
using Logic.Services.Project;
using Logic.Sessions;
using Services.Application;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using WPFComponents.Commands;
using WPFComponents.ConfigurationSettings.ViewModels;
using WPFComponents.Dialogs;
using WPFComponents.Services.Layout;
using WPFComponents.Utils;
using WPFComponents.Workspace.Command;
using Application = System.Windows.Application;
using ApplicationCommands = WPFComponents.Commands.ApplicationCommands;
using IWin32Window = System.Windows.Forms.IWin32Window;
using MessageBox = System.Windows.MessageBox;
using Process = System.Diagnostics.Process;
using WindowsFormsApp=System.Windows.Forms.Application;

namespace WPFComponents.Workspace
{
    /// <summary>
    /// this singletone managemnet class manages the System UIControl and the visibility of its controllers
    /// </summary>
    public static class WorkspaceManager
    {
        /// <summary>
        /// Created by CreateWorkspace; every SafeThread method dereferences it, so calling any of
        /// them before CreateWorkspace throws a NullReferenceException.
        /// </summary>
        private static StaThreadCaller _staThreadCaller;
        /// <summary>
        /// Nesting counter behind Working, changed only through Interlocked so that setters on
        /// several threads don't lose counts.
        /// </summary>
        private static int _workCount;
        /// <summary>
        /// Limits OnFirstChanceException to one message box per burst of OutOfMemoryExceptions; a
        /// callback queued on the dispatcher clears it again.
        /// </summary>
        private static bool _outOfMemoryExceptionHappened;
        /// <summary>
        /// Runs before the first use of any member, so the error hook and IsUFEDReader are set
        /// before anything else here executes; ApplicationService must already be registered in
        /// ServiceManager at that point.
        /// </summary>
        static WorkspaceManager()
        {
            MessageService.OnShowError += new MessageService.ShowErrorDelegate(OnShowError);
            IsUFEDReader = ServiceManager.Get<ApplicationService>().IsUFEDReader;
        }

        /// <summary>
        /// Raised with a null sender because the class is static; InitializeWorkspace fires it
        /// after the work item's own initialization and before it assigns MainWindow.
        /// </summary>
        public static event EventHandler DefaultWorkitemCreated;

        /// <summary>
        /// Raised by UnloadWorkspace, which UnloadApplication calls before the application-close
        /// cleanup runs.
        /// </summary>
        public static event EventHandler DefaultWorkitemUnloaded;

        /// <summary>
        /// Set the owner window of the specific Window to the main workspace window.
        /// </summary>
        public static void SetMainFormAsOwner(Window window)
        {
            // Owner is a WPF dependency property, so this must run on the window's own thread, and
            // Application.Current must exist.
            window.Owner = Application.Current.MainWindow;
        }

        /// <summary>
        /// create instance of T window and set main wpf application window as an owner
        /// </summary>
        /// <typeparam name="T">The specific window type</typeparam>
        public static T CreateWindow<T>() where T : Window, new()
        {
            // The new() constraint allows construction here, and the window belongs to the calling
            // thread.
            var window = new T();
            SetMainFormAsOwner(window);
            return window;
        }

        public static void InitializeIO()
        {
            UIMessageHandler.Initialize();
        }

        public static void CreateWorkspace()
        {
            // The work item is the DispatcherObject that all SafeThread calls target, so the
            // thread calling CreateWorkspace becomes the thread they marshal to.
            DefaultWorkItem = new DefaultWorkItem();
            _staThreadCaller = new StaThreadCaller(DefaultWorkItem);
        }

        //* Create system desktop / maindesktop
        public static void InitializeWorkspace()
        {
            // Requires CreateWorkspace to have run first; otherwise DefaultWorkItem is still null.
            DefaultWorkItem.InitializeWorkspace();

            // Start the background task for loading telerik componnets.
            Task.Factory.StartNew(TaskLoadTelerikComponents);

            if (DefaultWorkitemCreated != null)
            {
                DefaultWorkitemCreated.Invoke(null, EventArgs.Empty);
            }

            // The title is Product and Version joined by one space, for example "App" and "2.1"
            // give "App 2.1"; DefaultWorkItemTitleChanged later replaces it.
            MainWindow = new MainWindow { Title = ServiceManager.Get<ApplicationService>().Product + " " + ServiceManager.Get<ApplicationService>().Version };
            MainWindow.Closed += MainWindowClosed;
            MainWindow.Loaded += MainWindowLoaded;
            MainWindow.Closing += MainWindowClosing;
            // The work item is both the content and the DataContext, so bindings inside it resolve
            // against itself.
            MainWindow.Content = DefaultWorkItem;
            MainWindow.DataContext = DefaultWorkItem;
            DefaultWorkItem.TitleChanged += DefaultWorkItemTitleChanged;

            InitializeSettingsToProjectStateBinding();
        }

        // Preload telerik components in WPFComponents module to avoid
        // lags when opening a "RadFixedDocumentEditor" dialog
        // after *.rtf attachment in some UI Element.
        // (Same "RadFixedDocumentEditor" for Files, API, Locations, Call Logs etc.)
        private static void TaskLoadTelerikComponents()
        {
            // Preloading only warms up the components; any failure is swallowed, and the
            // background task ends without affecting startup.
            try
            {
                Telerik.Windows.Documents.UI.Extensibility.RadCompositionInitializer.SatisfyImports("Temp");
            }
            catch (Exception) { }
        }

        private static void InitializeSettingsToProjectStateBinding()
        {
            // The handler ignores which property changed, so any change to the views configuration
            // reapplies RecoverDeletedData to every open project.
            ConfigurationHelper.ViewsConfiguration.PropertyChanged += ViewsConfigurationPropertyChanged;

            ProjectService.ProjectCreated += ProjectServiceProjectCreated;
        }

        private static void ProjectServiceProjectCreated(object sender, Infrastructure.Events.Project.ProjectEventArgs e)
        {
            // A new project takes the current settings. ContainsGarbage is true only when deleted
            // data is recovered and garbage is kept: RecoverDeletedData true with RemoveGarbage
            // false gives true, while RemoveGarbage true gives false.
            e.ProjectState.RecoverSQLiteDeletedDataFromUnallocated = ConfigurationHelper.ViewsConfiguration.RecoverDeletedData;
            e.ProjectState.ContainsGarbage = ConfigurationHelper.ViewsConfiguration.RecoverDeletedData && !ConfigurationHelper.ViewsConfiguration.RemoveGarbage;

        }

        private static void ViewsConfigurationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the recovery flag is refreshed for projects that are already open;
            // ContainsGarbage stays as it was set when the project was created.
            foreach (var ps in ProjectService.Projects)
            {
                ps.RecoverSQLiteDeletedDataFromUnallocated = ConfigurationHelper.ViewsConfiguration.RecoverDeletedData;
            }
        }

        private static void MainWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing first makes ApplicationReady run once, because WPF can raise Loaded
            // again when the element is re-added to a tree.
            MainWindow.Loaded -= MainWindowLoaded;
            ApplicationReady();
        }

        public static bool IsUFEDReader { get; private set; }

        private static void ActivateMaps()
        {
            try
            {
                // Any one of these conditions skips activation: reader mode, an expired Maps
                // feature, offline map packages, or no network.
                if (IsUFEDReader || ServiceManager.Get<ILicenseService>().IsFeatureExpired("Maps") == true || ServiceManager.Get<IOfflineMapPackageService>().UseOfflineMaps || !NetworkService.IsNetworkOnline)
                    return;

                ServiceLog.Info("Map activation started.");
                ILicenseService ls = ServiceManager.Get<ILicenseService>();
                string lid = ls.GetLicenseID();
                // Runs on a thread-pool task; any failure is logged and never reaches the UI.
                MapActivationService.ActivateSilently(lid);
            }
            catch (Exception ex)
            {
                ServiceLog.Error("Map activation failed, Error: {0}", ex);
            }
        }

        private static void ApplicationReady()
        {
            // When called off the UI thread, the method re-posts itself to the application
            // dispatcher and returns, so the rest always runs on that thread.
            if (!MainWindow.CheckAccess())
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(ApplicationReady));
                return;
            }

            // Start the background task for activating maps.
            Task.Factory.StartNew(ActivateMaps);

            if (ConfigurationHelper.ViewsConfiguration.ShowCloudPromotion)
            {
                // An open license window suppresses the promotion. In reader mode the license
                // service isn't consulted at all.
                if (!IsUFEDReader && ServiceManager.Get<ILicenseService>().IsLicenseWindowOpen())
                {
                    return;
                }

                if (ApplicationCommands.ShowCloudAnalyzerPromotionWindowCommand.CanExecute(null))
                {
                    // Queued at ApplicationIdle so the promotion window opens after pending layout
                    // and rendering work has finished.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                               ApplicationCommands.ShowCloudAnalyzerPromotionWindowCommand.Execute(null)), DispatcherPriority.ApplicationIdle);
                }
            }
        }


        private static void DefaultWorkItemTitleChanged(object sender, EventArgs e)
        {
            // Invoke is synchronous, so a TitleChanged raised on a worker thread blocks that
            // thread until the title is set.
            MainWindow.Dispatcher.Invoke(new Action(() => MainWindow.Title = DefaultWorkItem.Title));
        }

        /// <summary>
        /// this method occurs when the main window is about to close 
        /// it asks the user to confirm quitting while projects are open, saves the user layout and checks the sessions of the open projects
        /// </summary>
        private static void MainWindowClosing(object sender, CancelEventArgs e)
        {
            // When a restart is pending, the quit confirmation is skipped and closing goes ahead.
            if (ProjectService.ProjectsCount > 0 && RestartRequired == false)
            {
                if (MessageBox.Show(ResourceService.GetString("QuitWarning"),
                                ResourceService.GetString("GlobalWarning"),
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Warning) == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    // Cancelling also clears RestartRequired, so a later manual close is treated
                    // as a normal close and not as a restart.
                    RestartRequired = false;
                    return;
                }
            }
            // A failed layout save is only traced, so closing continues.
            try
            {
                LayoutService.SaveUserLayout();
            }
            catch (Exception saveException)
            {
                TraceService.Trace(TraceLevel.Error, "Failed to save user layout: {0}", saveException.Message);
            }

            // ToArray takes a snapshot, so the loop is unaffected if the project collection
            // changes while sessions are checked.
            foreach (var projectState in ProjectService.Projects.ToArray())
            {
                SessionService.CheckProject(projectState);
            }
        }

        //* UNLOAD SYSTEM UI & SERVICES */
        public static void UnloadApplication()
        {
            UnloadWorkspace();
            ServiceManager.Get<CleanupService>().CleanupOnApplicationClose();
        }


        private static void MainWindowClosed(object sender, EventArgs e)
        {
            try
            {
                UnloadApplication();

                // The timestamp looks like "05-Mar-24 14:07:09" and is formatted with the current
                // culture.
                TraceService.Trace(TraceLevel.Info, string.Format("Program End {0}", DateTime.Now.ToString("dd-MMM-yy HH:mm:ss")));

                if (RestartRequired)
                {
                    var arguments = string.Empty;

                    string[] args = Environment.GetCommandLineArgs();

                    // Starts at 1 to skip args[0], which is the executable path. Each argument is
                    // wrapped in quotes with its inner quotes escaped: a"b becomes "a\"b" followed
                    // by a space.
                    for (int i = 1; i < args.Length; i++)
                    {
                        arguments += "\"" + args[i].Replace("\"", "\\\"") + "\" ";
                    }

                    // The new instance is started before this process exits in the finally block.
                    Process.Start(WindowsFormsApp.ExecutablePath, arguments);
                }
            }
            catch
            {
                // Any failure in unloading or restarting is suppressed, but the finally block
                // still runs, so the process exits on both paths.
                return;
            }
            finally
            {
                // Exit(0) ends the process even if other foreground threads are still running.
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Adapts the MessageService delegate to ShowError; it runs on whichever thread
        /// MessageService raises it.
        /// </summary>
        private static void OnShowError(string title, string message, bool mustTerminate)
        {
            ShowError(title, message, mustTerminate);
        }

        public static void UnloadWorkspace()
        {
            if (DefaultWorkitemUnloaded != null)
            {
                DefaultWorkitemUnloaded.Invoke(null, EventArgs.Empty);
            }
        }

        public static void ShowError(string title, string text, bool mustTerminate)
        {
            // Show a message box using default values in case exception occured during the initialization
            // process of the error window dialog.
            try
            {
                // The dialog is modal, and the window is disposed when it closes.
                using (ErrorWindow errorWindow = new ErrorWindow(title,
                                                                 text,
                                                                 mustTerminate))
                {
                    errorWindow.ShowDialog();
                }
            }
            catch
            {
                // DefaultDesktopOnly lets the WinForms box appear without an owner window, even
                // when building the WPF error window failed.
                System.Windows.Forms.MessageBox.Show(
                    text,
                    title,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1,
                    System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        public static void ShowException(Exception e, string title, bool mustTerminate)
        {
            // Show a message box using default values in case exception occured during the initialization
            // process of the error window dialog.
            try
            {
                using (ExceptionWindow exceptionWindow = new ExceptionWindow(e, title, mustTerminate))
                {
                    exceptionWindow.ShowDialog();
                }
            }
            catch
            {
                // Guards against a null exception, which OnAppDomainException can pass in when the
                // thrown object isn't an Exception.
                string message = (e != null) ? e.ToString() : "Unknown error occurred. Can't get exception string";

                System.Windows.Forms.MessageBox.Show(
                       message,
                       title,
                       System.Windows.Forms.MessageBoxButtons.OK,
                       System.Windows.Forms.MessageBoxIcon.Error,
                       System.Windows.Forms.MessageBoxDefaultButton.Button1,
                       System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Registers the callback to all unhandled exceptions from the application.
        /// Must be called from the static constructor of the module.
        /// </summary>
        public static void RegisterExceptionBoxForUnhandledExceptions()
        {
            // First-chance notifications arrive for every thrown exception, including ones caught
            // later, while the other two handlers only see exceptions nobody caught.
            // Application.Current must already exist.
            Application.Current.DispatcherUnhandledException += CurrentDispatcherUnhandledException;
            AppDomain.CurrentDomain.FirstChanceException += OnFirstChanceException;
            AppDomain.CurrentDomain.UnhandledException += OnAppDomainException;
        }

        /// <summary>
        /// OutOfMemoryException (usually at least 1G in 32-bit process) shows a warning that the FAME is low on memory.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The member that is thrown in the app domain.</param>
        private static void OnFirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            // This check runs on every throw anywhere in the process, so it is kept cheap. Only an
            // OutOfMemoryException thrown while the flag is clear shows the box.
            if (!_outOfMemoryExceptionHappened && e.Exception is OutOfMemoryException)
            {
                _outOfMemoryExceptionHappened = true;

                // Invoke blocks the throwing thread until the user closes the box, which keeps
                // that thread from going on while memory is low.
                if (MainWindow != null)
                {
                    // If the main window is opened, the message box should be opened only after the FAME will be totally opened.
                    // The message should not be opened, before the FAME is running.
                    MainWindow.Dispatcher.Invoke(new Action(() => MessageBox.Show(
                    ResourceService.GetString("OutOfMemoryException_MSG"),
                    ResourceService.GetString("GlobalError"),
                    MessageBoxButton.OK,
                    MessageBoxImage.Error)));
                }
                else
                {
                    // Show warning that the application is about to crash because of low memory.
                    MessageBox.Show(
                        ResourceService.GetString("OutOfMemoryException_MSG"),
                        ResourceService.GetString("GlobalError"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }

                // The reset is queued behind pending dispatcher work, so further
                // OutOfMemoryExceptions thrown before it runs are not reported again.
                Application.Current.Dispatcher.BeginInvoke(new Action(OnOutOfMemoryException));
            }
        }

        private static void OnOutOfMemoryException()
        {
            _outOfMemoryExceptionHappened = false;
        }

        private static void CurrentDispatcherUnhandledException(Object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            ServiceLog.Fatal(e.Exception);
            // The crashed session is saved before the dialog opens, so the state is written even
            // if the process ends while the dialog is showing.
            SessionManager.SaveCrashedSession(SaveSessionCommand.PrepareProjectSearches());
            ShowException(e.Exception, null, false);
        }

        public static void HandleArguments(string[] args)
        {
            // Only the first argument is used, and a path that doesn't exist is ignored silently.
            if (args.Length > 0)
            {
                var fileName = args[0];
                if (File.Exists(fileName))
                {
                    // A separate thread lets OpenProject wait for loading to finish without
                    // blocking the caller.
                    var thread = new Thread(OpenProject);
                    thread.Start(fileName);
                }
            }
        }

        private static void OpenProject(object obj)
        {
            // Polls every 10 ms with no timeout. Because && binds tighter than ||, the third
            // condition means the chain manager service is registered and running, and the null
            // check avoids calling into a missing service.
            while (FileLoadService.IsLoading || ChainService.IsChainRunning || ServiceManager.Get<IChainManagerService>() != null && ServiceManager.Get<IChainManagerService>().IsRunning)
            {
                Thread.Sleep(10);
            }
            var fileName = obj as string;
            var descriptor = FileLoadService.GetLoaderDescriptor(fileName);
            if (descriptor != null)
            {
                // The descriptor's Guid selects the loader that OpenFileCommand uses for this
                // file.
                new OpenFileCommand(fileName, descriptor.Guid).Run();
                return;
            }
            // Shown from the background thread as an ownerless WinForms box when no loader matches
            // the file.
            System.Windows.Forms.MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandNotSupportedFile", fileName), ResourceService.GetString("PresentationWorkspaceCommandUnsupportedFile"));
        }

        private static void OnAppDomainException(object sender, UnhandledExceptionEventArgs e)
        {
            // The as casts yield null when the thrown object isn't an Exception, and
            // ShowException's fallback copes with null.
            ServiceLog.Fatal(e.ExceptionObject as Exception);
            SessionManager.SaveCrashedSession(SaveSessionCommand.PrepareProjectSearches());
            ShowException(e.ExceptionObject as Exception, "Unhandled exception", e.IsTerminating);
        }

        public static bool InvokeRequired
        {
            // Checks against Application.Current's thread; this matches the SafeThread target only
            // if CreateWorkspace ran on that thread.
            get { return !Application.Current.CheckAccess(); }
        }

        public static R SafeThreadFunction<R>(Func<R> method)
        {
            // The delegate's result comes back as object and is cast back to R here; a null result
            // for a value type R would throw at this cast.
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
        /// Synchronous: the caller waits until the delegate has run on the dispatcher thread.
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
        /// BeginCall always queues the delegate and returns at once, even when the caller is
        /// already on the dispatcher thread.
        /// </summary>
        public static void SafeThreadAsyncCall(Action method)
        {
            _staThreadCaller.BeginCall(method, new object[0]);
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

        public static DefaultWorkItem DefaultWorkItem { get; private set; }

        public static MainWindow MainWindow { get; set; }

        public static bool RestartRequired { get; set; }

        /// <summary>
        /// Reference-counted busy state: the cursor turns to Wait on the change from 0 to 1 and
        /// resets on the change from 1 to 0. For example, two setters of true give a count of 2
        /// with one cursor change; the first false leaves 1, and the second returns it to 0 and
        /// restores the cursor. Each true must be paired with exactly one false.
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
                        // Switch the cursor to wait only when the counter has changed its state from zero
                        // to positive. It will ensure that the cycle will never lock.
                        SafeThreadCall(() => Application.Current.MainWindow.Cursor = Cursors.Wait);
                    }
                }
                else
                {
                    //* Reset the main window cursor to the default arrow only if the wait state has been increased 
                    //* to positive value. We ensure in order to prevent problems with interlocked increment by always increasing the
                    //* counter the same number of times the counter is decreased.
                    if (Interlocked.Decrement(ref _workCount) == 0)
                    {
                        SafeThreadCall(() => Application.Current.MainWindow.Cursor = null);
                    }
                }
            }
        }

        public static IWin32Window MainOwner
        {
            get
            {
                // Always returns null, so WinForms callers that use it get no owner window.
                return null;
            }
        }
        public static IWin32Window MainWindowWin32
        {
            get
            {
                // A new wrapper is created on every read; it wraps whatever MainWindow holds at
                // that moment.
                return new Wpf32Window(MainWindow);
            }
        }

        #region STAThreadCaller

        /// <summary>
        /// Runs delegates on the thread that owns the given DispatcherObject, synchronously through
        /// Call or queued through BeginCall.
        /// </summary>
        private sealed class StaThreadCaller
        {
            private readonly DispatcherObject _dispatcherObject;

            public StaThreadCaller(DispatcherObject control)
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

                // On the owning thread the delegate runs directly through DynamicInvoke, which
                // wraps any exception it throws in a TargetInvocationException.
                if (_dispatcherObject.Dispatcher.Thread != Thread.CurrentThread)
                {
                    return _dispatcherObject.Dispatcher.Invoke(method, arguments);
                }
                else
                {
                    return method.DynamicInvoke(arguments);
                }
            }

            public void BeginCall(Delegate method, object[] arguments)
            {
                if (method == null)
                {
                    throw new ArgumentNullException("method");
                }

                try
                {
                    // An InvalidOperationException from queueing is logged and dropped, so the
                    // delegate may never run and the caller isn't told.
                    _dispatcherObject.Dispatcher.BeginInvoke(method, arguments);
                }
                catch (InvalidOperationException ex)
                {
                    TraceService.Trace(TraceLevel.Warning, "Error in SafeThreadAsyncCall: " + ex.Message);
                    ServiceLog.Error(ex);
                }
            }
        }
        #endregion

        public static bool DoNotListen { get; set; }

    }
}
