/*
 * View model for the settings dialog, holding configuration pages and the Apply, OK, Cancel, Save
 * and Load commands bound to it. OnInit must run first, since the commands and PagesAreDirty read
 * Pages and CurrentPage. Apply saves each page in order and stops at the first failure; only after
 * all pages succeed are the settings persisted and pushed to the application. Restart and
 * close-all-tabs run after the workspace busy flag is cleared. Cancel resets the shared
 * ConfigurationHelper objects and then each page. Close raises RequestClose so the hosting view
 * can close the dialog.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common.Resources;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Logic.Services.ApplicationConfiguration;
using Presentation.Configuration.Commands;
using Presentation.Workspace;
using Services.Configuration;
using Services.Logger;
using Services.Messages;
using Services.Trace;
using WPFComponents.Utils.MVVM;


namespace Presentation.ConfigurationSettings.ViewModels
{
    /// <summary>
    /// Configuration settings view model class.
    /// inhertis <see cref="ConfigurationViewModel"/>
    /// </summary>
    public class ConfigurationSettingsViewModel : ConfigurationViewModel
    {
        #region Events and events related methods

        /// <summary>
        /// Raised when the dialog should be closed.
        /// </summary>
        public event EventHandler RequestClose;

        #endregion

        #region Non-Public fields

        /// <summary>
        /// The selected page; its IsValid gates OK, Apply and Save.
        /// </summary>
        ConfigurationViewModel _currentPage;
        /// <summary>
        /// Each command field is created lazily on the first get of its property and then reused.
        /// </summary>
        ICommand _applyCommand;
        ICommand _okCommand;
        ICommand _cancelCommand;
        ICommand _saveConfigurationCommand;
        ICommand _loadConfigurationCommand;
        #endregion

        #region Non-Public Methods

        /// <summary>
        /// Wraps RunApplyCommand because the command needs an action with no result, so the success
        /// flag is discarded here.
        /// </summary>
        private void RunApplyCommandFunction(object obj)
        {
            RunApplyCommand(obj);
        }

        /// <summary>
        /// Saves configuration changes.
        /// </summary>
        private bool RunApplyCommand(object obj)
        {
            // Both flags collect requests from every page and are acted on only after the loop and
            // the finally block.
            bool restart = false;
            bool closeTab = false;
            try
            {
                // The finally block clears this flag on every path, including the early returns
                // inside the loop.
                WorkspaceManager.Working = true;
                foreach (ConfigurationViewModel page in this.Pages)
                {
                    try
                    {
                        // Pages before the failing one are already saved and marked clean. For
                        // example, with pages A, B and C where B fails, A is clean, B and C stay
                        // dirty, and neither Save nor UpdateApplication is called.
                        bool success = page.SavePage();
                        if (!success)
                        {
                            // Returning here skips the restart and close-tab steps, and the dialog
                            // stays open when called from OK.
                            return false;
                        }

                        if (page.RestartRequired)
                        {
                            restart = true;
                        }

                        if (page.CloseTabRequired)
                        {
                            closeTab = true;
                        }

                        // A page is marked clean only after its save succeeded.
                        page.IsDirty = false;
                    }
                    catch (Exception ex)
                    {
                        TraceService.Trace(TraceLevel.Error, ResourceService.GetString("ClientConfigurationConfigurationWindowErrorConfigurationUpdate"), ex.Message);
                        ServiceLog.Error(ex);
                        // An exception from a page is treated like a failed save.
                        return false;
                    }
                }

                // Reached only when every page saved; the settings are persisted first, then the
                // application is told about the change.
                ApplicationConfigurationService.Save();
                ApplicationConfigurationService.UpdateApplication(ConfigurationUpdateSource.Application);
            }
            catch (Exception exception)
            {
                // An exception from Save or UpdateApplication is logged and execution goes on, so
                // the method still returns true and the restart and close-tab steps still run.
                TraceService.Trace(TraceLevel.Error, ResourceService.GetString("ClientConfigurationConfigurationWindowErrorConfigurationUpdate"), exception.Message);
                ServiceLog.Error(exception);
            }
            finally
            {
                WorkspaceManager.Working = false;
            }

            // Runs after Working is reset, and without asking the user, unlike the load path.
            if (restart)
            {
                RestartCommand command = new RestartCommand();
                command.Run();
            }

            if (closeTab)
            {
                CloseAllTabsCommand command = new CloseAllTabsCommand();
                command.Run();
            }

            return true;
        }

        /// <summary>
        /// Unlike Apply, OK does not require changes, so it can close an unchanged dialog.
        /// </summary>
        private bool CanRunOkCommands(object obj)
        {
            return CurrentPage.IsValid;
        }

        private bool CanRunSaveCommands(object obj)
        {
            // Only the current page's validity is checked here; other pages report failure through
            // SavePage.
            return PagesAreDirty && CurrentPage.IsValid;
        }

        /// <summary>
        /// Saves configuration changes and closes dialog.
        /// </summary>
        private void RunOkCommand(object obj)
        {
            // Starts true so a dialog with nothing dirty closes without saving.
            bool success = true;

            if (PagesAreDirty)
            {
                // A failed apply leaves success false and keeps the dialog open.
                success = RunApplyCommand(null);
            }

            if (success)
            {
                Close();
            }
        }

        /// <summary>
        /// Always enabled; also used as the can-execute check of LoadConfigurationCommand.
        /// </summary>
        private static bool CanRunCancelCommand(object obj)
        {
            return true;
        }

        /// <summary>
        /// Closes dialog.
        /// </summary>
        private void RunCancelCommand(object obj)
        {
            if (this.PagesAreDirty)
            {
                // The shared configuration objects are undone first, then each page cancels over
                // the reset state.
                Cancel();
                foreach (ConfigurationViewModel page in this.Pages)
                {
                    try
                    {
                        page.Cancel();
                        page.IsDirty = false;
                    }
                    catch (Exception ex)
                    {
                        // Unlike apply, a failing page is logged and the loop goes on, so the
                        // remaining pages are still cancelled.
                        TraceService.Trace(TraceLevel.Error, ResourceService.GetString("ClientConfigurationConfigurationWindowErrorConfigurationUpdate"), ex.Message);
                        ServiceLog.Error(ex);
                    }
                }
            }

            // The dialog closes whether or not anything was dirty or a page failed.
            Close();
        }

        private bool CanRunSaveConfigurationCommand(object obj)
        {
            // The reverse of Apply's dirty test: saving to a file is offered only when no page has
            // pending edits.
            return !PagesAreDirty && CurrentPage.IsValid;
        }

        /// <summary>
        /// Saves configuration to file system.
        /// </summary>
        /// <param name="parameter"></param>
        public void RunSaveConfigurationCommand(object parameter)
        {
            ConfigurationHelper.SaveConfiguration();
        }

        /// <summary>
        /// Loads configuration from file system.
        /// </summary>
        /// <param name="parameter"></param>
        public void RunLoadConfigurationCommand(object parameter)
        {
            // When this returns false nothing is refreshed and no prompt appears.
            bool loaded = ConfigurationHelper.LoadConfiguration();
            bool restart = false;
            if (loaded)
            {
                foreach (ConfigurationViewModel page in this.Pages)
                {
                    // RestartRequired is read after Refresh, so it reflects the loaded values.
                    page.Refresh();
                    if (page.RestartRequired)
                    {
                        restart = true;
                    }
                }

                // Raised directly because the setter ignores an unchanged value, and bindings must
                // reread the refreshed page.
                OnPropertyChanged("CurrentPage");

                if (restart)
                {
                    // Unlike apply, the user is asked before restarting, and No skips the restart.
                    MessageResponse response = MessageService.Show(ResourceService.GetString("ClientConfigurationGeneralConfigurationWindowRestartRequired"), ResourceService.GetString("ClientConfigurationGeneralConfigurationPageChangeLanguageTitle"), MessageInput.YesNo, MessageType.Question);
                    if (response == MessageResponse.Yes)
                    {
                        RestartCommand command = new RestartCommand();
                        command.Run();
                    }
                }
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Pages property.
        /// </summary>
        public ObservableCollection<ConfigurationViewModel> Pages { get; private set; }

        public ConfigurationViewModel CurrentPage
        {
            get { return _currentPage; }
            set
            {
                // Setting the same page again raises no notification.
                if (_currentPage == value)
                {
                    return;
                }
                _currentPage = value;

                OnPropertyChanged("CurrentPage");
            }
        }

        public ICommand ApplyCommand
        {
            get
            {
                if (_applyCommand == null)
                {
                    _applyCommand = new ActionCommand<object>(RunApplyCommandFunction, CanRunSaveCommands);
                }
                return _applyCommand;

            }
        }

        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    _okCommand = new ActionCommand<object>(RunOkCommand, CanRunOkCommands);
                }
                return _okCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new ActionCommand<object>(RunCancelCommand, CanRunCancelCommand);
                }
                return _cancelCommand;
            }
        }

        /// <summary>
        /// SaveConfigurationCommand property.
        /// </summary>
        public ICommand SaveConfigurationCommand
        {
            get
            {
                if (_saveConfigurationCommand == null)
                {
                    _saveConfigurationCommand = new ActionCommand<object>(RunSaveConfigurationCommand, CanRunSaveConfigurationCommand);
                }

                return _saveConfigurationCommand;
            }
        }

        /// <summary>
        /// LoadConfigurationCommand property.
        /// </summary>
        public ICommand LoadConfigurationCommand
        {
            get
            {
                if (_loadConfigurationCommand == null)
                {
                    // Shares Cancel's always-true check, so loading is available even with invalid
                    // or dirty pages.
                    _loadConfigurationCommand = new ActionCommand<object>(RunLoadConfigurationCommand, CanRunCancelCommand);
                }

                return _loadConfigurationCommand;
            }
        }

        public bool PagesAreDirty
        {
            get
            {
                // True when at least one page is dirty; Pages must already be set by OnInit.
                return Pages.Where(p => p.IsDirty).Count() > 0;
            }
        }

        #endregion

        #region implement functions
        /// <summary>
        /// Builds the page list: four pages always, plus three more when the PhysicalConfiguration
        /// feature is allowed, so seven in all.
        /// </summary>
        public override void OnInit()
        {
            this.Pages = new ObservableCollection<ConfigurationViewModel>();

            this.Pages.Add(new GeneralConfigurationViewModel());
            this.Pages.Add(new DataFilesConfigurationViewModel());

            // The same license check is made twice so the licensed pages keep their places in the
            // list order.
            if (ServiceManager.Get<ILicenseService>().IsFeatureAllowed("PhysicalConfiguration"))
            {
                this.Pages.Add(new HexViewConfigurationViewModel());
                this.Pages.Add(new HexViewModelsConfigurationViewModel());
            }

            this.Pages.Add(new ReportAdditionalFieldsConfigurationViewModel());
            this.Pages.Add(new ReportDefaultsConfigurationViewModel());

            if (ServiceManager.Get<ILicenseService>().IsFeatureAllowed("PhysicalConfiguration"))
            {
                this.Pages.Add(new PostChainPluginsConfigurationViewModel());
            }

            // Pages[0] is always the general page, since it is added first.
            CurrentPage = Pages[0];
        }

        /// <summary>
        /// Nothing happens when no handler is attached.
        /// </summary>
        public void Close()
        {
            if (RequestClose != null)
            {
                RequestClose(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each configuration object is undone and then reinitialized, including the hex and plugin
        /// configurations even when their pages were not added.
        /// </summary>
        public override void Cancel()
        {
            ConfigurationHelper.FileSystemDumpConfiguration.UndoChanges();
            ConfigurationHelper.FileSystemDumpConfiguration.InitializeProperties(true);

            ConfigurationHelper.CSVExportConfiguration.UndoChanges();
            ConfigurationHelper.CSVExportConfiguration.InitializeProperties(true);

            ConfigurationHelper.UfdConfiguration.UndoChanges();
            ConfigurationHelper.UfdConfiguration.InitializeProperties(true);

            ConfigurationHelper.UILocalizationConfiguration.UndoChanges();
            ConfigurationHelper.UILocalizationConfiguration.InitializeProperties(true);

            ConfigurationHelper.MemoryRangeConfiguration.UndoChanges();
            ConfigurationHelper.MemoryRangeConfiguration.InitializeProperties(true);

            ConfigurationHelper.SessionSettingsConfiguration.UndoChanges();
            ConfigurationHelper.SessionSettingsConfiguration.InitializeProperties(true);

            ConfigurationHelper.ViewsConfiguration.UndoChanges();
            ConfigurationHelper.ViewsConfiguration.InitializeProperties(true);

            ConfigurationHelper.PostChainPluginsConfiguration.UndoChanges();
            ConfigurationHelper.PostChainPluginsConfiguration.InitializeProperties(true);

            ConfigurationHelper.DataFilesConfiguration.UndoChanges();
            ConfigurationHelper.DataFilesConfiguration.InitializeProperties(true);


            ConfigurationHelper.HexDataViewConfiguration.UndoChanges();
            ConfigurationHelper.HexDataViewConfiguration.InitializeProperties(true);

            ConfigurationHelper.HexDataDisplayerConfiguration.UndoChanges();
            ConfigurationHelper.HexDataDisplayerConfiguration.InitializeProperties(true);

            ConfigurationHelper.ReportConfiguration.UndoChanges();
            ConfigurationHelper.ReportConfiguration.InitializeProperties(true);
        }

        #endregion
    }
}
