/*
 * Runs the advanced open flow. A modal wizard collects a device, its images, a UFD path and a
 * plugin chain, and a background task then builds a project from them. During the load, loader
 * events feed a status-bar progress monitor and FileLoadService.IsLoading is set. When a UFD file
 * is given, hashes from its dump sections are read and images may be verified. The project is then
 * presented through OpenFileCommand with the chosen chain, while closing handlers let a project or
 * application close stop the task and cancel its chains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using ChainManager.ViewModels;
using ChainManager.Windows;
using Zalvetor.Common.Classes;
using Zalvetor.Common.Services.Common.Ufd;
using Data;
using Logic.Core;
using Logic.Services.Chain;
using Logic.Services.FileLoad;
using Logic.Services.FileLoad.Loaders.UFD;
using Logic.Services.ImageVerify;
using Logic.Services.Plugins;
using Logic.Services.Project;
using Plugins;
using Presentation.Core;
using Presentation.Services.Document;
using Presentation.Services.FileLoad;
using Presentation.Services.Project;
using Presentation.Services.StatusBar;
using Presentation.Services.UILocalization;
using Services.Logger;
using Services.Trace;
using Common.Resources;

namespace Presentation.Workspace.Command
{
    /// <summary>
    /// Responsible for Opening Files and adding them to the RecentFilesService
    /// </summary>
    public class OpenAdvancedCommand : Core.ICommand
    {
        #region Members

        /// <summary>
        /// Gets or sets a value indicating whether this instance is running.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is running; otherwise, <c>false</c>.
        /// </value>
        public static bool IsRunning
        {
            // Static, so every instance shares it. It is set when Run starts, and cleared when the
            // wizard is cancelled, when Run throws, or in RunInternal's outer finally once the
            // background load ends.
            get;
            private set; 
        }
        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of the OpenAdvancedCommand class.
        /// </summary>
        public OpenAdvancedCommand()
        {
            // These handlers stop the background task if the project closes or the default work
            // item unloads while a load is in progress.
            ProjectService.ProjectClosing += OnProjectClosing; 
            WorkspaceManager.DefaultWorkitemUnloaded += ApplicationClosing;
        }

        #endregion

        #region Implementation of ICommand

        /// <summary>
        /// Non-null only while a background load is pending or running; RunInternal and the closing
        /// handlers read it to decide whether there is anything to stop.
        /// </summary>
        private Task _task;
        private IOpenAdvancedVM _viewModel;
        private IProgressMonitor _progressMonitor;
        /// <summary>
        /// Guid of the project built by the load, so that ProjectServiceProjectClosing reacts only
        /// when that particular project closes.
        /// </summary>
        private Guid _projectGuid;

        /// <summary>
        /// Opens a window for the Advanced open process and then loads the Device Implmentation
        /// </summary>
        public void Run()
        {
            IsRunning = true;
            try
            {
                var wizard = WorkspaceManager.CreateWindow<OpenAdvancedWizardWindow>();
                bool? result = wizard.ShowDialog();
                if (result == true)
                {
                    // The wizard's DataContext carries the user's choices; if it is not an
                    // IOpenAdvancedVM, nothing is loaded.
                    _viewModel = wizard.DataContext as IOpenAdvancedVM;
                    if (_viewModel != null)
                    {
                        // The load runs off the UI thread on a Task labelled "Loading device",
                        // with the UI culture copied so that strings resolved there match the
                        // interface language.
                        _task = new Task(RunInternal, OperationThread.AsyncThread, "Loading device");
                        _task.SetCultureInfo(UILocalizationService.CurrentCultureInfo);
                        _task.Start();
                    }
                }
                else
                {
                    IsRunning = false;
                }
            }
			catch (System.Exception e)
			{
                // Failures while showing the wizard or starting the task are traced and logged
                // rather than propagated, and the running state is reset so the command can be run
                // again.
                TraceService.Trace(TraceLevel.Error, e.Message);
                ServiceLog.Error(e);
			    IsRunning = false;
			    _task = null;
			}
        }

        private void RunInternal()
        {
            try
            {
                try
                {
                    UILocalizationService.Initialize();

                    // Subscribed only for the duration of the load so that closing the new project
                    // cancels its chains and stops the task; the outer finally removes it.
                    ProjectService.ProjectClosing += ProjectServiceProjectClosing;

                    ProjectState projectState;
                    try
                    {
                        // Loader progress events drive the status-bar monitor; the inner finally
                        // detaches them so that later loads do not report into these handlers.
                        UfdLoader.OnFileSystemReadStarted += LoadStarted;
                        UfdLoader.OnFileAdvanced += LoadAdvanced;

                        FileLoadService.IsLoading = true;

                        // Asks WPF to re-evaluate commands now that IsLoading is set, so commands
                        // that depend on the loading state can refresh.
                        UpdateState();
                        projectState = UfdLoader.CreateProjectOutOfDevice(_viewModel.Device, _viewModel.GetImages(), _viewModel.DeviceInfo, _viewModel.UfdPath);

                        _projectGuid = projectState.Guid;

                        if (!String.IsNullOrEmpty(_viewModel.UfdPath))
                        {
                            var file = new UfdFile( _viewModel.UfdPath);
                            List<UfdProperty> dumps;
                            // Each entry in the UFD file's Dumps section names a dump whose hashes
                            // are read into the project's images; a file without that section
                            // loads no hashes.
                            if (file.Sections.TryGetValue("Dumps", out dumps))
                                foreach (UfdProperty item in dumps)
                                    UfdLoader.ReadHashes(projectState.DataStore.Images, file.Sections, item.Value);

                            // Verify images
                            var ufdConfiguration = global::Services.Configuration.ConfigurationService.GetSection<UfdConfiguration>();
                            // Verification runs only when configured and when at least one image
                            // is not yet Verified; the loop stops at the first such image.
                            if (ufdConfiguration.AutomaticallyVerifyImagesHashes)
                            {
                                var isAnyImageNotVerified = false;
                                foreach (Data.Files.Image image in projectState.DataStore.Images)
                                {
                                    if (image.VerificationState != Data.Files.VerificationState.Verified)
                                    {
                                        isAnyImageNotVerified = true;
                                        break;
                                    }
                                }

                                if (isAnyImageNotVerified)
                                {
                                    var command = new VerifyImagesCommand(projectState, false);
                                    command.Run();
                                }
                            }
                        }
                    }
                    finally
                    {
                        UfdLoader.OnFileSystemReadStarted -= LoadStarted;
                        UfdLoader.OnFileAdvanced -= LoadAdvanced;

                        // The monitor exists only if the loader raised OnFileSystemReadStarted,
                        // hence the null check.
                        if (_progressMonitor != null)
                            _progressMonitor.Done();
                
                        FileLoadService.IsLoading = false;
                    }

                    try
                    {
                        // A fresh OpenFileCommand with no file path presents the already built
                        // project through the wizard's chain, after the post-chain plugins have
                        // been appended to it.
                        _openFileCommand = new OpenFileCommand(string.Empty, Guid.Empty);
                        ChainService.AddPostChainPluginsToChain(_viewModel.Chain, false);
                        bool isCanceled;
                        _openFileCommand.PresentProject(projectState, _viewModel.Chain, out isCanceled);
                        // A user cancellation is turned into PluginCanceledException, so both
                        // cancellation routes close the half-opened project in the same handler.
                        if (isCanceled)
                        {
                            throw new PluginCanceledException();
                        }
                    }
                    catch (PluginCanceledException)
                    {
                        ProjectService.CloseProject(projectState.Guid);
                    }
                    catch (NotSupportedPluginsException ex)
                    {
                        // This means the chain is not ok, the command should not run.
                        var builder = new StringBuilder();

                        var nameLabel = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionPluginName");
                        var featureLabel = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionFeatureNeeded");
                        // Each unsupported plugin becomes one line in the form "nameLabel: key,
                        // featureLabel: value" using the localized labels, and the lines are
                        // listed under the details heading of the message box.
                        foreach (var unsupportedPlugin in ex.UnsupportedPlugins)
                        {
                            builder.Append(string.Format("{0}: {1}, {2}: {3}", nameLabel , unsupportedPlugin.Key, featureLabel, unsupportedPlugin.Value));
                            builder.Append(Environment.NewLine);
                        }

                        var lackingPluginsInChainErrorMessage = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionLackingPluginsInChainErrorMessage");
                        var details = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionDetails");
                        var title = ResourceService.GetString("LogicServicesPluginsNotSupportedPluginsExceptionTitle");

                        MessageBox.Show(WorkspaceManager.MainOwner, lackingPluginsInChainErrorMessage
                                                                    + Environment.NewLine + Environment.NewLine 
                                                                    + details + ": " + Environment.NewLine
                                                                    + builder, title);

                        // Perfom Cleanup
                        ProjectService.CloseProject(projectState.Guid);
                        // Returning here bypasses the outer catch; the outer finally still resets
                        // the running state and detaches the closing handler.
                        return;
                    }
                    catch (Exception ex)
                    {
                        TraceService.Trace(TraceLevel.Error, ex.Message);
                        ServiceLog.Error(ex);
                        // Rethrown to the outer catch, which traces and logs again only if the
                        // task is still Running.
                        throw;
                    }
                }
                catch (Exception e)
                {
                    // Errors are reported only while the task is in the Running state; errors
                    // after the task has left that state are swallowed without tracing.
                    if (_task != null && _task.TaskStatus == Logic.Core.Task.Status.Running)
                    {
                        TraceService.Trace(TraceLevel.Error, "Error while loading file/chain: {0}", e.Message);
                        ServiceLog.Error(e);
                    }
                }
            }
            finally
            {
                // Dropping the chain repository and the closing handler here means a finished load
                // no longer reacts when its project is closed later.
                if (_openFileCommand != null)
                    _openFileCommand.ProjectChainsRepository = null;
                ProjectService.ProjectClosing -= ProjectServiceProjectClosing;
                
                IsRunning = false;
                _task = null;
            }
        }

        private OpenFileCommand _openFileCommand;

        private void ProjectServiceProjectClosing(object sender, Infrastructure.Events.Project.ProjectEventArgs e)
        {
            // Acts only when the closing project is the one this load built and the task has
            // neither aborted nor finished; every chain in the repository is cancelled before the
            // task is stopped.
            if (e.ProjectState.Guid == _projectGuid && _task != null && _task.TaskStatus != Logic.Core.Task.Status.Aborted && _task.TaskStatus != Logic.Core.Task.Status.Finished)
            {
                if (_openFileCommand != null && _openFileCommand.ProjectChainsRepository != null)
                {
                    foreach (Chain chain in _openFileCommand.ProjectChainsRepository.Chains)
                    {
                        chain.Cancel(); // Will cancell all chain plugins
                    }
                }
                _task.Stop();


            }
     
            // The repository reference is dropped whether or not the load was stopped.
            if (_openFileCommand != null)
                _openFileCommand.ProjectChainsRepository = null;
        }

        /// <summary>
        /// The loader reports the total item count when reading starts, and this becomes the size
        /// of the new progress monitor.
        /// </summary>
        private void LoadStarted(int items)
        {
            _progressMonitor = StatusBarService.CreateProgressMonitor();
            _progressMonitor.BeginTask(ResourceService.GetString("PresentationWorkspaceCommandOpenAdvancedCommandLoadingData"), items, false);
        }

        /// <summary>
        /// The argument is assigned as the absolute amount of work done, not added to it, so the
        /// loader must report a running total; this relies on LoadStarted having already created
        /// the monitor.
        /// </summary>
        private void LoadAdvanced(int items)
        {
            _progressMonitor.WorkDone = items;
        }

        #endregion

        private void OnProjectClosing(object sender, Infrastructure.Events.Project.ProjectEventArgs e)
        {
            ProjectService.ProjectClosed -= OnProjectClosing;

            ApplicationClosing(sender, e);
        }

        /// <summary>
        /// Stops any in-flight load when the default work item unloads, and removes itself from
        /// that event so it fires at most once per subscription.
        /// </summary>
        private void ApplicationClosing(object sender, EventArgs e)
        {
            WorkspaceManager.DefaultWorkitemUnloaded -= ApplicationClosing;

            if (_task != null)
            {
                _task.Stop();
            }
        }

        private void UpdateState()
        {
            // RunInternal calls this from the background task, so the call re-posts itself to the
            // UI thread and returns; only the UI-thread invocation raises the requery.
            if(WorkspaceManager.InvokeRequired)
            {
                WorkspaceManager.SafeThreadAsyncCall(UpdateState);
                return;
            }

            CommandManager.InvalidateRequerySuggested();
        }

     
    }
}
