/*
 * Opens an extraction file as a project after checking that it is not already open, that the file
 * exists, that its loader is licensed and that the loader accepts the file. A ufdx container is
 * loaded on a thread-pool task, which opens each listed extraction with its own nested command,
 * one at a time. Any other file is loaded by RunInternal on a long-operation Logic.Core.Task,
 * which runs the post-load chain, offers session recovery and turns failures into dialogs and
 * project closes. OnProjectLoadComplete tells listeners when a load ends. Paths that never start
 * RunInternal raise it with null at once, while RunInternal raises it from its finally block. A
 * ProjectClosing subscription lets closing the project cancel the chains that are still running.
 */
using Zalvetor.Common.Services.Common.Ufd;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Diagnostics;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Zalvetor.Logger;
using Zalvetor.Physical.Chains.Domain;
using Common.Resources;
using Data;
using Data.Files;
using Data.Store;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Tree;
using Logic.Chains;
using Logic.Core;
using Logic.Services;
using Logic.Services.Chain;
using Logic.Services.FileLoad;
using Logic.Services.FileLoad.Loaders;
using Logic.Services.FileLoad.Loaders.UFD;
using Logic.Services.ImageVerify;
using Logic.Services.Plugins;
using Logic.Services.Project;
using Logic.Services.RecentFiles;
using Logic.Sessions;
using Plugins;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using WPFComponents.Controls;
using WPFComponents.Core;
using WPFComponents.ManualEvidenceResources;
using WPFComponents.Services.ProjectTree;
using WPFComponents.Services.StatusBar;
using WPFComponents.Windows;
using Utils.Collections;
using Utils.LongPaths;
using Utils.Streams;
using Services.Application;
using Services.Configuration;
using Services.Helpers;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using Services.UILocalization;
using WPFComponents.Services.Document;
using WPFComponents.Services;
using TraceLevel = Services.Trace.TraceLevel;

namespace WPFComponents.Workspace.Command
{
    public class OpenFileCommand : ICommand
    {
        /// <summary>
        /// Asks the user whether to load a saved session file. Response carries the answer back to
        /// SuggestSessionRecovery, which acts only when it equals Yes.
        /// </summary>
        private class Suggestor
        {
            internal MessageResponse Response;

            internal void SuggestRecovery(DateTime lastWriteTime)
            {
                // When this is called off the UI thread, the same call is re-dispatched with the
                // same timestamp and this invocation returns at once, so the dialog is shown only
                // by the dispatched call.
                if (WorkspaceManager.InvokeRequired)
                {
                    WorkspaceManager.SafeThreadCall(SuggestRecovery, lastWriteTime);
                    return;
                }

                // ToString formats the date with the thread's CurrentCulture; the CurrentUICulture
                // set next affects only the resource strings that are looked up.
                string lastWriteTimeString = lastWriteTime.ToString();
                Thread.CurrentThread.CurrentUICulture = UILocalizationService.CurrentCultureInfo;

                // The main window is activated and restored from the minimized state so that the
                // owned question is visible to the user.
                WorkspaceManager.MainWindow.Activate();
                if (WorkspaceManager.MainWindow.WindowState == WindowState.Minimized)
                {
                    WorkspaceManager.MainWindow.WindowState = WindowState.Normal;
                }

                var windowsFormsResult = System.Windows.Forms.MessageBox.Show(
                    WorkspaceManager.MainOwner,
                    ResourceService.GetString("PresentationWorkspaceCommandSuggestLoadingExistingSession", lastWriteTimeString),
                    ResourceService.GetString("PresentationWorkspaceCommandSuggestLoadingExistingSessionTitle"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);
                // Converts the WinForms DialogResult into the application's MessageResponse value.
                Response = UIMessageHandler.GetResponse(windowsFormsResult);
            }
        }

        /// <summary>
        /// Created only on the ufdx path. OpenFiles waits on it after starting each nested command
        /// and OnDumpLoadCompleted sets it, so each Set releases exactly one wait.
        /// </summary>
        private AutoResetEvent _event;

        /// <summary>
        /// Receives the loaded ProjectState, or null when nothing was loaded or the load was handed
        /// to the ufdx task.
        /// </summary>
        public event Action<ProjectState> OnProjectLoadComplete;

        protected readonly string _file;
        protected readonly Guid _loaderguid;

        /// <summary>
        /// Holds the chains of the project being presented. PresentProject sets it,
        /// OnProjectClosing reads it to cancel those chains, and both RunInternal's finally and
        /// OnProjectClosing clear it.
        /// </summary>
        private Logic.Services.Chain.ProjectChainsRepository _projectChainsRepository;
        public Logic.Services.Chain.ProjectChainsRepository ProjectChainsRepository
        {
            get { return _projectChainsRepository; }
            set { _projectChainsRepository = value; }
        }
        /// <summary>
        /// Collects the projects reported by nested commands while a ufdx file is opened; null
        /// results are not added.
        /// </summary>
        private readonly List<ProjectState> _loadedProjects = new List<ProjectState>();

        private readonly ProjectTreeService _projectTreeService = ServiceManager.Get<ProjectTreeService>();
        /// <summary>
        /// True for nested ufdx commands; it suppresses SuggestSessionRecovery in RunInternal.
        /// </summary>
        private bool _recoveryMode;
        /// <summary>
        /// Static lock, so the body of RunInternal runs for only one command at a time across all
        /// instances.
        /// </summary>
        private static object _obj = new object();

        /// <summary>
        /// A top-level open, so session recovery may be offered.
        /// </summary>
        public OpenFileCommand(string file, Guid loaderGuid)
            : this(file, loaderGuid, false)
        {
        }

        public OpenFileCommand(string file, Guid loaderGuid, bool recoveryMode)
        {
            // Resets the shared cache counters that RunInternal logs at the end; they are static,
            // so any newly constructed command, nested ones included, resets them.
            CachedBufferedStream.ResetStats();
            _file = file;
            _loaderguid = loaderGuid;
            _recoveryMode = recoveryMode;
            // Defaults to true; nested ufdx commands turn it off so that only the ufdx entry
            // reaches the recent-files list.
            this.AddRecentFile = true;
        }

        public bool AddRecentFile { get; set; }

        /// <summary>
        /// Stays Guid.Empty until RunInternal has loaded the file; OnProjectClosing compares
        /// closing projects against it.
        /// </summary>
        private Guid _projectGuid;
        private Logic.Core.Task _task;
        /// <summary>
        /// Created by LoadStarted when UfdLoader starts reading a file system, and advanced by
        /// LoadAdvanced.
        /// </summary>
        private IProgressMonitor _progressMonitor;

        /// <summary>
        /// Matches by exact string equality on FilePath, so the same file written as a different
        /// path string is not detected, and an empty or null _file never matches.
        /// </summary>
        private bool IsAlreadyOpened()
        {
            if (Logic.Services.Project.ProjectService.Projects.Count == 0)
            {
                return false;
            }

            return Logic.Services.Project.ProjectService.Projects.Any(projectState => !string.IsNullOrEmpty(_file) && projectState.FilePath == _file);
        }

        public virtual void Run()
        {
            bool raiseOnProjectLoadComplete = false;
            try
            {
                if (IsAlreadyOpened())
                {
                    // Uses the same predicate again to fetch the name of the project that matched.
                    var projectName = Logic.Services.Project.ProjectService.Projects.First(projectState => !string.IsNullOrEmpty(_file) && projectState.FilePath == _file).Name;

                    // The warning is shown through SafeThreadCall with the Win32 main window as
                    // owner; the return below reaches the finally block, which raises the
                    // completion event with null.
                    WorkspaceManager.SafeThreadCall(() =>
                        System.Windows.Forms.MessageBox.Show(
                            WorkspaceManager.MainWindowWin32,
                            ResourceService.GetString("OpenFileCommandWarningMessage", projectName),
                            ResourceService.GetString("OpenFileCommandWarningMessageTitle"),
                            MessageBoxButtons.OK));
                    return;
                }

                // The FileNotFoundException is caught by the general handler below, logged and
                // traced, and is not passed on to the caller.
                if (!LongFile.Exists(_file))
                {
                    TraceService.Trace(TraceLevel.Error, "File not found: " + _file);
                    throw new FileNotFoundException("File not found.", _file);
                }

                // With an unknown loader GUID the licence and CanLoad checks are skipped and the
                // file goes to RunInternal, where FileLoadService.LoadFile receives the same GUID.
                FileLoaderDescriptor loaderDescriptor = FileLoadService.GetLoader(_loaderguid);
                if (loaderDescriptor != null)
                {
                    // A null LicenseFeatureName means the loader needs no licence feature.
                    if (loaderDescriptor.LicenseFeatureName != null && !ServiceManager.Get<ILicenseService>().IsFeatureAllowed(loaderDescriptor.LicenseFeatureName))
                    {
                        System.Windows.Forms.MessageBox.Show(string.Format(ResourceService.GetString("PresentationWorkspaceCommandNotSupportedFile"), _file));
                        return;
                    }

                    try
                    {
                        // CanLoad can throw: a LoaderException is only traced and a
                        // CorruptedUfdException shows its message. Every branch returns, so the
                        // finally block raises the completion event with null.
                        if (!loaderDescriptor.Loader.CanLoad(_file))
                        {
                            System.Windows.Forms.MessageBox.Show(
                                string.Format(ResourceService.GetString("PresentationWorkspaceCommandNotSupportedExtractionFile"), _file),
                                ResourceService.GetString("PresentationWorkspaceCommandNotSupportedExtractionFileTitle"));
                            return;
                        }
                    }
                    catch (LoaderException)
                    {
                        TraceService.Trace(TraceLevel.Error, "Couldn't load dump from {0}", _file);
                        return;
                    }
                    catch (CorruptedUfdException ex)
                    {
                        System.Windows.Forms.MessageBox.Show(ex.Message);
                        return;
                    }
                }

                // The ufdx path uses a plain TPL task instead of Logic.Core.Task.
                // raiseOnProjectLoadComplete stays false, so the finally block raises null right
                // away while the ufdx load is still running.
                if (loaderDescriptor != null && (loaderDescriptor.Guid == UfdxLoader.ID))
                {
                    // Created before the task starts, because OpenFiles waits on it after each
                    // nested command.
                    _event = new AutoResetEvent(false);
                    TraceService.Trace(TraceLevel.Info, "Loading ufdx file: " + _file);

                    var createTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        LoadUfdx(_file); 
                    });
                    // The continuation runs only when the task faulted and only logs the
                    // exception; a successful load has no continuation.
                    createTask.ContinueWith(OnLoadUfdxFailed, TaskContinuationOptions.OnlyOnFaulted);
                }
                else
                {
                    // Stops the finally block from raising the event, because RunInternal raises
                    // it with the loaded project when it finishes.
                    raiseOnProjectLoadComplete = true;

                    // The task runs RunInternal on the long-operation thread and is labelled
                    // "Loading" followed by the file name without its directory.
                    _task = new Logic.Core.Task(RunInternal, OperationThread.LongOperationThread,
                                    string.Format("Loading {0}", Path.GetFileName(_file)));
                    _task.Start();
                }
            }
            catch (PathTooLongException ex)
            {
                // Both handlers only log and trace, and neither rethrows.
                LoggerService.WriteError(ex);
                TraceService.Trace(TraceLevel.Error, "Path is too long, couldn't load dump from {0}", _file);
            }
            catch (Exception ex)
            {
                LoggerService.WriteError(ex);
                TraceService.Trace(TraceLevel.Error, "Couldn't load dump from {0}", _file);
            }
            finally
            {
                // Raises null on every path that did not hand the load to RunInternal: already
                // open, a failed check, an exception, or the ufdx path.
                if (!raiseOnProjectLoadComplete)
                {
                    RaiseOnProjectLoadComplete(null);
                }
            }
        }

        /// <summary>
        /// Receives the faulted task; t.Exception holds the exceptions thrown by LoadUfdx.
        /// </summary>
        private static void OnLoadUfdxFailed(System.Threading.Tasks.Task t)
        {
            LoggerService.WriteError(t.Exception);
            TraceService.Trace(TraceLevel.Error, "An error occured while loading UFDX file.");
        }

        /// <summary>
        /// Runs on the long-operation thread. It loads the file, verifies images, runs the chain
        /// and offers recovery. Each failure is then mapped to a dialog or a project close, and the
        /// finally block always raises the completion event and undoes the subscriptions.
        /// </summary>
        private void RunInternal()
        {
            Stopwatch sw = Stopwatch.StartNew();

            // The task is given the UI culture so that localized text produced during loading and
            // chain runs matches the interface.
            UILocalizationService.Initialize();
            _task.SetCultureInfo(UILocalizationService.CurrentCultureInfo);

            // Subscribes before loading so that closing this project while its chain runs cancels
            // the chains and stops the task; the finally block unsubscribes.
            ProjectService.ProjectClosing += OnProjectClosing;

            ProjectState ps = null;
            lock (_obj)
            {
                try
                {
                    // These are static UfdLoader events, so any UfdLoader read while they are
                    // subscribed drives this command's progress monitor. The static lock keeps
                    // other RunInternal loads out during that time.
                    UfdLoader.OnFileSystemReadStarted += LoadStarted;
                    UfdLoader.OnFileAdvanced += LoadAdvanced;

                    ps = FileLoadService.LoadFile(_file, _loaderguid);

                    // The monitor is finished and cleared once the file has loaded, so the Done
                    // call in the finally block does not run a second time for it.
                    if (_progressMonitor != null)
                    {
                        _progressMonitor.Done();
                        _progressMonitor = null;
                    }

                    // From here on OnProjectClosing recognises this project; before this line it
                    // compares against Guid.Empty.
                    ProjectGuid = ps.Guid;

                    var ufdConfiguration = ConfigurationService.GetSection<UfdConfiguration>();
                    // Stays true during verification, the chain run and the recovery prompt, and
                    // the inner finally resets it even when one of them throws.
                    FileLoadService.IsLoading = true;

                    bool chainCanceled;
                    bool reportException;
                    try
                    {
                        // A single image whose state is not Verified is enough to verify the whole
                        // project once; for example, three images with one unverified run
                        // VerifyImagesCommand a single time, and if all are verified it is
                        // skipped.
                        if (ufdConfiguration.AutomaticallyVerifyImagesHashes)
                        {
                            bool verifyImages = false;

                            foreach (var image in ps.DataStore.Images)
                            {
                                if (image.VerificationState != VerificationState.Verified)
                                {
                                    verifyImages = true;
                                    break;
                                }
                            }

                            if (verifyImages)
                            {
                                new VerifyImagesCommand(ps, false).Run();
                            }
                        }

                        TraceService.Trace(TraceLevel.Info, "Extraction was opened by {0} version {1}", ServiceManager.Get<ApplicationService>().Product,
                            ServiceManager.Get<ApplicationService>().Version);

                        // The second argument is true unless IsPAReport recognises the file, which
                        // happens for a ufdr loader or for an xml loader whose file starts with a
                        // declaration and a project element.
                        var chain = ChainService.GetChainWithPostChainPlugins(ps, !IsPAReport());

                        PresentProject(ps, chain, out chainCanceled);

                        //check if chain got exception
                        var reportChainStatus = ps.ExecutedChains.Cast<ChainStatus>().FirstOrDefault(c => c.ChainDef.Name == "Report");
                        // True only when an executed chain named "Report" recorded a
                        // ReportVersionException.
                        reportException = reportChainStatus != null && reportChainStatus.Exception is ReportVersionException;

                        // Recovery is offered only for top-level opens and only when the report
                        // chain did not fail on its version.
                        if (!_recoveryMode && !reportException)
                        {
                            SuggestSessionRecovery(ps);
                        }
                    }
                    finally
                    {
                        FileLoadService.IsLoading = false;
                    }

                    // The exceptions are thrown after IsLoading has been reset so the catch blocks
                    // below can show dialogs and close the project. When the report failed on its
                    // version and the chain was also cancelled, the version dialog wins.
                    if (reportException)
                    {
                        throw new ReportVersionException();
                    }

                    if (chainCanceled)
                    {
                        throw new PluginCanceledException();
                    }
                }
                catch (ReportVersionException)
                {
                    // Shows the version dialog modally over the main window on the UI thread, then
                    // closes the project; any error from closing is swallowed.
                    WorkspaceManager.SafeThreadCall(() =>
                        {
				            var window = new ReportVersionExceptionWindow()
                                             {
                                                 Owner = WorkspaceManager.MainWindow
                                             };

                            window.ShowDialog();
                        });
                    if (ps != null)
                    {
                        try
                        {
                            ProjectService.CloseProject(ps.Guid);
                        }
                        catch
                        {
                        }
                    }
                }
                catch (PluginCanceledException)
                {
                    // Closes the cancelled project and ignores any error from closing.
                    try
                    {
                        ProjectService.CloseProject(ps.Guid);
                    }
                    catch
                    {
                    }
                }
                catch (NotSupportedPluginsException ex)
                {
                    // Builds one line per unsupported plugin, in the form "<plugin label>: <key>,
                    // <feature label>: <value>", using localized labels.
                    var errorOutput = new StringBuilder();
                    var pluginNameStr = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionPluginName");
                    var featureNeededStr = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionFeatureNeeded");
                    foreach (KeyValuePair<string, string> pluginFeatureSet in ex.UnsupportedPlugins)
                    {
                        errorOutput.Append(string.Format("{0}: {1}, {2}: {3}", pluginNameStr, pluginFeatureSet.Key, featureNeededStr, pluginFeatureSet.Value));
                        errorOutput.Append(Environment.NewLine);
                    }

                    var lackingPluginsInChain = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionLackingPluginsInChainErrorMessage");
                    var detailsStr = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionDetails");

                    // The message is the lacking-plugins text, a blank line, the details label
                    // with a colon, then the per-plugin lines.
                    var finalError = lackingPluginsInChain + Environment.NewLine + Environment.NewLine + detailsStr + ": " + Environment.NewLine + errorOutput;

                    // ShowMessage opens a dialog, so it is dispatched to the UI thread whenever
                    // this code runs elsewhere.
                    if (WorkspaceManager.InvokeRequired)
                    {
                        WorkspaceManager.SafeThreadCall(ShowMessage, finalError);
                    }
                    else
                    {
                        ShowMessage(finalError);
                    }

                    if (ps != null)
                    {
                        ProjectService.CloseProject(ps.Guid);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are reported only while the task is still Running, so an error that
                    // follows a stopped task, for example after OnProjectClosing, passes silently.
                    // Only a corrupted UFD shows a message; everything else is traced and logged.
                    if (_task != null && _task.TaskStatus == Logic.Core.Task.Status.Running)
                    {
                        if (ex is CorruptedUfdException)
                        {
                            if (WorkspaceManager.InvokeRequired)
                            {
                                WorkspaceManager.SafeThreadCall(ShowMessage, ResourceService.GetString("ChainManagerOpenAsDeviceWizardWindowCorruptedUFDFile"));
                            }
                            else
                            {
                                ShowMessage(ResourceService.GetString("ChainManagerOpenAsDeviceWizardWindowCorruptedUFDFile"));
                            }
                        }

                        TraceService.Trace(TraceLevel.Error, "Error while loading file/chain: {0}", ex.Message);
                        ServiceLog.Error(ex);
                    }
                }
                finally
                {
                    // ps is null when LoadFile failed, and it is still passed when a catch block
                    // above has already closed that project.
                    RaiseOnProjectLoadComplete(ps);

                    // Removes the static handlers so that later UfdLoader reads no longer reach
                    // this command.
                    UfdLoader.OnFileSystemReadStarted -= LoadStarted;
                    UfdLoader.OnFileAdvanced -= LoadAdvanced;

                    // Finishes a monitor that was created after the first Done call, or one left
                    // open because LoadFile threw.
                    if (_progressMonitor != null)
                    {
                        _progressMonitor.Done();
                    }
                    ProjectChainsRepository = null;

                    ProjectService.ProjectClosing -= OnProjectClosing;

                    sw.Stop();
                    // Formats the elapsed time as hours:minutes:seconds.hundredths.
                    TraceService.Trace(TraceLevel.Info, "Total load time: {0:hh\\:mm\\:ss\\.ff}", sw.Elapsed);

                    // The counters cover reads made since the last ResetStats, which is called by
                    // whichever command was constructed most recently.
                    LoggerService.WriteDebug("Cached reads: {0} ({1} bytes)", CachedBufferedStream.CachedReadCount, CachedBufferedStream.BytesCached);
                    LoggerService.WriteDebug("Non-cached reads: " + CachedBufferedStream.NonCachedReadCount);
                    
                    // CacheHitCount may be null; otherwise its values are joined with commas.
                    if(CachedBufferedStream.CacheHitCount != null)
                    {
                        LoggerService.WriteDebug("Cache hits: {0} ({1} bytes)", String.Join(", ", CachedBufferedStream.CacheHitCount), CachedBufferedStream.BytesReadFromCache);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the handlers on the calling thread: the loading thread for RunInternal, or the
        /// thread that called Run.
        /// </summary>
        private void RaiseOnProjectLoadComplete(ProjectState projectState)
        {
            if(OnProjectLoadComplete != null)
            {
                OnProjectLoadComplete(projectState);
            }
        }

        /// <summary>
        /// Runs on the thread-pool task. A ufdx file with no extractions opens nothing and adds no
        /// recent-file entry.
        /// </summary>
        private void LoadUfdx(string fileName)
        {
            var ufdxFile = new UfdxFile(fileName);

            if (ufdxFile.Extractions.Length > 0)
            {
                OpenFiles(Path.GetDirectoryName(fileName), ufdxFile);
            }
        }

        /// <summary>
        /// Opens the non-evidence extractions as projects, one after another, and then attaches the
        /// evidence extractions to one of those projects. If every extraction is evidence, all of
        /// them are opened as ordinary files and nothing is attached.
        /// </summary>
        private void OpenFiles(string basePath, UfdxFile ufdxFile)
        {
            // Both queries are lazy and are evaluated again by the Any calls further down.
            var evidenceExtractions = ufdxFile.Extractions.Where(e => e.IsEvidence);

            var normalExtractions = ufdxFile.Extractions.Where(e => !e.IsEvidence);
            List<UfdxExtraction> list = new List<UfdxExtraction>(normalExtractions);
            if (list.Count == 0)
            {
                list.AddRange(ufdxFile.Extractions);
            }

            foreach (var extraction in list)
            {
                // RelativePath is resolved against the directory that holds the ufdx file.
                string ex = Path.Combine(basePath, extraction.RelativePath);
                // Extractions without a loader descriptor are skipped with no message and no wait.
                var desc = FileLoadService.GetLoaderDescriptor(ex);
                if (desc != null)
                {
                    // Nested commands run in recovery mode so no session prompt appears, and with
                    // AddRecentFile off so that only the ufdx file is recorded.
                    var cmd = new OpenFileCommand(ex, desc.Guid, true)
                    {
                        AddRecentFile = false
                    };
                    cmd.OnProjectLoadComplete += OnDumpLoadCompleted;
                    try
                    {
                        // Run returns after handing the load to its task or after failing a check;
                        // either way the nested command raises OnProjectLoadComplete, which sets
                        // _event.
                        cmd.Run();
                    }
                    catch (Exception e)
                    {
                        TraceService.Trace(TraceLevel.Error, "Error loading " + ex);
                        LoggerService.WriteError(e);
                    }

                    // Blocks until the nested command reports completion, so the extractions load
                    // strictly one after another.
                    _event.WaitOne();
                    cmd.OnProjectLoadComplete -= OnDumpLoadCompleted;
                }
            }

            if (_loadedProjects.Count > 0)
            {
                // Evidence is attached only when the file has both kinds; for example, two normal
                // extractions and one evidence extraction that both load give two projects, so the
                // user is asked to choose.
                if (evidenceExtractions.Any() && normalExtractions.Any())
                {
                    // With a single loaded project, the evidence goes to it without asking.
                    var targetProject = _loadedProjects[0];

                    if (_loadedProjects.Count > 1)
                    {
                        // The dialog runs on the UI thread and replaces targetProject with the
                        // project selected in the view model.
                        Action openAssociateEvidenceWindow = () =>
                            {
                                var associateEvidenceWindowViewModel = new AssociateEvidenceWindowViewModel(_loadedProjects);

                                var window = WorkspaceManager.CreateWindow<AssociateEvidenceWindow>();
                                window.DataContext = associateEvidenceWindowViewModel;
                                window.ShowDialog();

                                targetProject = associateEvidenceWindowViewModel.SelectedProject;
                            };

                        WorkspaceManager.SafeThreadCall(openAssociateEvidenceWindow);
                    }

                    // Reads each evidence extraction as a UFD file and imports it into the chosen
                    // project by its evidence type.
                    foreach (var extraction in ufdxFile.Extractions.Where(e => e.IsEvidence))
                    {
                        var ufdFile = new Zalvetor.Common.Services.Common.Ufd.UfdFile(Path.Combine(basePath, extraction.RelativePath));
                        UfdLoader.ReadManualEvidence(extraction.EvidenceType.Value, ufdFile, targetProject);
                    }
                }

                // Records the ufdx file itself in the recent files, but only when at least one
                // extraction loaded.
                RecentFilesService.AddRecentFileEntry(ufdxFile.Model, UfdxLoader.ID, ufdxFile.FileName, ufdxFile.Model);
            }
        }

        /// <summary>
        /// Runs as each nested command completes. _event is set even for a null result, so
        /// OpenFiles never waits on a load that produced no project.
        /// </summary>
        void OnDumpLoadCompleted(ProjectState projectState)
        {
            if (projectState != null)
            {
                _loadedProjects.Add(projectState);
            }

            _event.Set();
        }

        /// <summary>
        /// Tells whether the file is treated as a PA report, which decides the second argument
        /// passed to GetChainWithPostChainPlugins.
        /// </summary>
        private bool IsPAReport()
        {
            var loader = FileLoadService.GetLoader(_loaderguid);
            if (loader == null)
            {
                return false;
            }

            // Matches the loader's extension list against the exact pattern string "*.ufdr".
            if(loader.Extensions.Contains("*.ufdr"))
            {
                return true;
            }

            if (loader.Extensions.Contains("*.xml"))
            {
                // For xml loaders the file is opened and only its start is inspected.
                // CheckCharacters is off so that characters that are not valid XML do not throw
                // during the check.
                using (var input = LongFile.OpenRead(_file))
                using (var xmlFile = XmlReader.Create(input, new XmlReaderSettings() { CheckCharacters = false }))
                {
                    bool ret = IsPAXmlReport(xmlFile);
                    xmlFile.Close();

                    return ret;
                }
            }

            return false;
        }

        /// <summary>
        /// Skips leading comments and requires an XML declaration. Then, after skipping any further
        /// comments and whitespace, the first node must be a "project" element.
        /// </summary>
        private static bool IsPAXmlReport(XmlReader reader)
        {
            // Skips the leading comments. Reaching the end of the input returns false; for
            // example, an XML declaration, then a comment, then a project element returns true,
            // while a project element with no declaration returns false.
            bool canRead;
            do
            {
                canRead = reader.Read();
                if (!canRead)
                {
                    ServiceLog.Error("Failed to read XML while checking declaration");
                    return false;
                }
            } while (reader.NodeType == XmlNodeType.Comment);

            if (reader.NodeType != XmlNodeType.XmlDeclaration)
            {
                ServiceLog.Error("Invalid XML format: Declaration missing");
                return false;
            }

            do
            {
                // Whitespace counts only after the declaration; any node other than a comment or
                // whitespace ends the loop and is tested below.
                canRead = reader.Read();
                if (!canRead)
                {
                    ServiceLog.Error("Failed reading XML while checking project name");
                    return false;
                }
            } while (reader.NodeType == XmlNodeType.Comment || reader.NodeType == XmlNodeType.Whitespace);

            // The element name must equal "project" exactly, with the same case.
            if (reader.NodeType == XmlNodeType.Element && reader.Name == "project")
            {
                return true;
            }

            ServiceLog.Error("Invalid XML format: project tag is missing");
            return false;
        }

        /// <summary>
        /// UfdLoader reports the total item count here, and every call creates a new monitor that
        /// replaces the previous one.
        /// </summary>
        void LoadStarted(int items)
        {
            _progressMonitor = StatusBarService.CreateProgressMonitor();
            _progressMonitor.BeginTask(ResourceService.GetString("PresentationWorkspaceCommandOpenAdvancedCommandLoadingData"), items, false);
        }

        void LoadAdvanced(int items)
        {
            // Sets the absolute count reported by UfdLoader instead of adding to the current
            // count.
            _progressMonitor.WorkDone = items;
        }

        /// <summary>
        /// Shows a modal message owned by MainOwner; callers dispatch it to the UI thread when
        /// InvokeRequired is true.
        /// </summary>
        private void ShowMessage(string messageText)
        {
            System.Windows.Forms.MessageBox.Show(
                WorkspaceManager.MainOwner,
                messageText,
                ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionTitle"));
        }

        private Guid ProjectGuid
        {
            get { return _projectGuid; }
            set { _projectGuid = value; }
        }

        /// <summary>
        /// Adds the recent-file entry before the chain and updates it afterwards. It runs the chain
        /// on a new repository and opens the extraction summary on the UI thread. NewProjectLoaded
        /// is announced only when the project tree has a summary node.
        /// </summary>
        public void PresentProject(ProjectState projectState, ChainDefinition chain, out bool chainCanceled)
        {
            if (AddRecentFile)
            {
                RecentFilesService.AddRecentFileEntry(projectState);
            }

            // A new repository per call; OnProjectClosing cancels the chains it holds while the
            // chain run is in progress.
            ProjectChainsRepository = new ProjectChainsRepository { Project = projectState };

            Stopwatch sw = new Stopwatch();
            sw.Start();
            ChainService.RunChain(ProjectChainsRepository, chain, out chainCanceled);
            sw.Stop();
            TraceService.Trace(TraceLevel.Info, "Total chain run: {0:hh\\:mm\\:ss\\.ff}", sw.Elapsed);

            if (AddRecentFile)
            {
                RecentFilesService.UpdateRecentFileEntry(projectState);
            }

            // When the project tree has no ExtractionSummary node for the project, no document
            // opens and NewProjectLoaded is not raised.
            ITreeNode node = _projectTreeService.GetNode(projectState.Guid, TreeNodeCategories.ExtractionSummary, null);
            if (node != null)
            {
                WorkspaceManager.SafeThreadCall(() => DocumentService.Open(node, projectState.Guid));
                ProjectService.NewProjectLoaded(projectState);
            }
        }

        /// <summary>
        /// For example, a FilePath ending in "dump.ufd" gives "dump". A "REPORT" device or an empty
        /// FilePath gives the project name passed through PathHelper.GetSafeFileName instead.
        /// </summary>
        public static string GetExpectedSessionFileName(ProjectState project)
        {
            bool isReportExtraction = project.Device == "REPORT";

            string projectPath = project.FilePath;
            string sessionFileName = isReportExtraction || String.IsNullOrEmpty(project.FilePath)
                                         ? PathHelper.GetSafeFileName(project.Name)
                                         : Path.GetFileNameWithoutExtension(projectPath);

            return sessionFileName;
        }

        /// <summary>
        /// Looks for a ".pas" session file beside the project file and, if the setting allows it,
        /// asks whether to load it. For example, a project file "dump.ufd" in a folder leads to
        /// "dump.pas" in that same folder.
        /// </summary>
        private static void SuggestSessionRecovery(ProjectState project)
        {
            var fileName = GetExpectedSessionFileName(project);
            string expectedSessionPath = project.FilePath;
            string expectedSessionPathDirectory = LongPath.GetDirectoryName(expectedSessionPath);
            expectedSessionPath = LongPath.Combine(expectedSessionPathDirectory, fileName) + ".pas";

            if(!LongFile.Exists(expectedSessionPath))
            {
                return;
            }

            LongFileInfo expectedSessionPathLongFileInfo;
            try
            {
                // A path that is too long is logged and the prompt is skipped.
                expectedSessionPathLongFileInfo = new LongFileInfo(expectedSessionPath);
            }
            catch(PathTooLongException ex)
            {
                ServiceLog.Error(ex);
                return;
            }

            if (expectedSessionPathLongFileInfo == null || !expectedSessionPathLongFileInfo.Exists)
            {
                return;
            }

            // The user's setting can turn the prompt off entirely.
            var isSuggestLoadingSetted = ConfigurationService.GetSection<SessionSettingsConfiguration>().SuggestLoadingSessionFile;
            if(isSuggestLoadingSetted)
            {
                var suggestor = new Suggestor();
                suggestor.SuggestRecovery(expectedSessionPathLongFileInfo.LastWriteTime);
                // Only a Yes answer loads the session.
                if (suggestor.Response == MessageResponse.Yes)
                {
                    // Shows a modal progress window. Once it has loaded, the session is read and
                    // imported on a background task, and the continuation closes the window
                    // through the UI synchronization context whether or not that task failed.
                    WorkspaceManager.SafeThreadCall(() =>
                        {
                            LoadingSessionWindow window = WorkspaceManager.CreateWindow<LoadingSessionWindow>();
                            window.Loaded += (sender, args) =>
                            System.Threading.Tasks.Task.Factory.StartNew(() =>
                            {
                                var session = SessionManager.LoadSession(expectedSessionPath, project);
                                if (session != null)
                                {
                                    // The session is imported only when SessionManager returned
                                    // one.
                                    RecoveryManager.ImportSession(project, session, fileName);
                                }

                                // The dirty flag is removed from the currently active project,
                                // which is read at this point.
                                SessionService.RemoveDirtyProject(ProjectService.ActiveProject);
                            }).ContinueWith(t => window.Close(), TaskScheduler.FromCurrentSynchronizationContext());
                            window.ShowDialog();
                        });
                }
            }
        }

        /// <summary>
        /// For this command's project, while the task is neither Faulted nor Finished, cancels
        /// every chain and then stops the task. The repository field is cleared for any closing
        /// project, not only this one.
        /// </summary>
        private void OnProjectClosing(object sender, ProjectEventArgs e)
        {
            if (e.ProjectState.Guid == ProjectGuid)
            {
                // Copied to a local so the cancel loop keeps working on one repository even if the
                // field is cleared meanwhile.
                var projectChainsRepository = ProjectChainsRepository;

                if (_task != null)
                {
                    if (_task.TaskStatus != Logic.Core.Task.Status.Faulted &&
                        _task.TaskStatus != Logic.Core.Task.Status.Finished)
                    {
                        if (projectChainsRepository != null)
                        {
                            foreach (Logic.Services.Chain.Chain chain in projectChainsRepository.Chains)
                            {
                                chain.Cancel();
                            }
                        }

                        _task.Stop();
                    }
                }
            }

            ProjectChainsRepository = null;
        }
    }
}
