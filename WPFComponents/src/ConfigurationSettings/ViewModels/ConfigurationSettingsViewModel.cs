/*
 * Backs a settings window made of several configuration pages, each a ConfigurationViewModel.
 * OnInit builds the page list, with some pages depending on a license feature check, and selects
 * the first page. Apply saves the pages in order and stops at the first failure; when all succeed
 * it persists and pushes the application configuration, then restarts, closes tabs or asks to
 * reopen projects, based on flags gathered from the pages. OK applies only when a page is dirty
 * and closes unless Apply returned false. Cancel reverts the shared configuration objects and
 * every page, then raises RequestClose.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using WPFComponents.Utils.MVVM;
using WPFComponents.Workspace;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Logic.Services.ApplicationConfiguration;
using Logic.Services.Project;
using Services.Application;
using Services.Configuration;
using Services.Logger;
using Services.Messages;
using Services.Trace;

namespace WPFComponents.ConfigurationSettings.ViewModels
{
    /// <summary>
    /// Derives from ConfigurationViewModel itself, so its Cancel override reverts the shared
    /// configuration objects, and UndoUnsavedChanges calls it before cancelling the individual
    /// pages.
    /// </summary>
    public class ConfigurationSettingsViewModel : ConfigurationViewModel
    {
        #region Events
        /// <summary>
        /// Raised by Close; if no handler is attached, Close does nothing.
        /// </summary>
        public event EventHandler RequestClose;
        #endregion Events

        #region Public Properties

        /// <summary>
        /// Null until OnInit runs; PagesAreDirty and every command handler read it, so OnInit must
        /// run before any of them are used.
        /// </summary>
        public ObservableCollection<ConfigurationViewModel> Pages { get; private set; }

        ConfigurationViewModel _currentPage;
        /// <summary>
        /// Must be non-null once commands are queried, because CanRunOkCommands, CanRunSaveCommands
        /// and CanRunSaveConfigurationCommand read CurrentPage.IsValid; OnInit sets it to the first
        /// page.
        /// </summary>
        public ConfigurationViewModel CurrentPage
        {
            get { return _currentPage; }
            set
            {
                // Assigning the same page again raises no change notification.
                if (_currentPage == value)
                    return;

                _currentPage = value;
                OnPropertyChanged("CurrentPage");
            }
        }

        ICommand _applyCommand;
        /// <summary>
        /// Created on first access and cached, so every binding gets the same instance; it is
        /// enabled only while some page is dirty and the current page is valid.
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                if (_applyCommand == null)
                    _applyCommand = new ActionCommand<object>(RunApplyCommandFunction, CanRunSaveCommands);

                return _applyCommand;
            }
        }

        ICommand _okCommand;
        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                    _okCommand = new ActionCommand<object>(RunOkCommand, CanRunOkCommands);

                return _okCommand;
            }
        }

        ICommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                    _cancelCommand = new ActionCommand<object>(RunCancelCommand, CanRunCancelCommand);

                return _cancelCommand;
            }
        }

        ICommand _saveConfigurationCommand;
        /// <summary>
        /// Enabled only when no page has unsaved changes and the current page is valid, the
        /// opposite dirty condition from Apply.
        /// </summary>
        public ICommand SaveConfigurationCommand
        {
            get
            {
                if (_saveConfigurationCommand == null)
                    _saveConfigurationCommand = new ActionCommand<object>(RunSaveConfigurationCommand, CanRunSaveConfigurationCommand);
                return _saveConfigurationCommand;
            }
        }

        ICommand _loadConfigurationCommand;
        public ICommand LoadConfigurationCommand
        {
            get
            {
                // Reuses CanRunCancelCommand, so Load is always enabled, even with unsaved page
                // changes.
                if (_loadConfigurationCommand == null)
                    _loadConfigurationCommand = new ActionCommand<object>(RunLoadConfigurationCommand, CanRunCancelCommand);
                return _loadConfigurationCommand;
            }
        }

        public bool PagesAreDirty
        {
            // True if any page is dirty; an empty list gives false.
            get { return Pages.Where(p => p.IsDirty).Count() > 0; }
        }

        public override void OnInit()
        {
            Pages = new ObservableCollection<ConfigurationViewModel>();
            Pages.Add(new GeneralConfigurationViewModel());
            Pages.Add(new DataFilesConfigurationViewModel());
			// With the feature allowed there are seven pages; without it the two hex pages and the
			// post-chain plugins page are left out, giving four. General always comes first.
			if(ServiceManager.Get<ILicenseService>().IsFeatureAllowed("PhysicalConfiguration"))
			{
			    Pages.Add(new HexViewConfigurationViewModel());
			    Pages.Add(new HexViewModelsConfigurationViewModel());
			}
		    Pages.Add(new ReportAdditionalFieldsConfigurationViewModel());
            Pages.Add(new ReportDefaultsConfigurationViewModel());
			if(ServiceManager.Get<ILicenseService>().IsFeatureAllowed("PhysicalConfiguration"))
			{
			    Pages.Add(new PostChainPluginsConfigurationViewModel());
			}
			// Index 0 always exists, because General is added unconditionally.
			CurrentPage = Pages[0];
        }

        #endregion Public Properties

        #region Commands
        public void Close()
        {
            if (RequestClose != null)
                RequestClose(this, EventArgs.Empty);
        }

        /// <summary>
        /// Does nothing when no page is dirty. A page whose Cancel throws is logged and keeps its
        /// dirty flag, and the loop goes on with the remaining pages.
        /// </summary>
        public void UndoUnsavedChanges()
        {
            if (PagesAreDirty)
            {
                Cancel();
                foreach (var page in Pages)
                {
                    try
                    {
                        page.Cancel();
                        page.IsDirty = false;
                    }
                    catch (Exception e)
                    {
                        TraceService.Trace(TraceLevel.Error, Common.Resources.ResourceService.GetString("ClientConfigurationConfigurationWindowErrorConfigurationUpdate"), e.Message);
                        ServiceLog.Error(e);
                    }
                }
            }
        }

        /// <summary>
        /// Adapter that lets the command call RunApplyCommand; the boolean result is discarded
        /// here, while RunOkCommand uses it.
        /// </summary>
        private void RunApplyCommandFunction(object obj)
        {
            RunApplyCommand(obj);
        }

        private bool RunApplyCommand(object obj)
        {
            bool restartRequired = false;
            bool closeTabRequired = false;
            bool reopenRequired = false;
            try
            {
                // Reset in the finally block, so it is cleared even on the early returns inside
                // the loop.
                WorkspaceManager.Working = true;
                foreach (var page in Pages)
                {
                    try
                    {
                        // ReopenRequired is read before SavePage, while RestartRequired and
                        // CloseTabRequired are read after it.
                        reopenRequired |= page.ReopenRequired;

                        var operationStatus = page.SavePage();
                        // Example: with three pages where the second returns false, the first
                        // stays saved and clean, the third is untouched, nothing is persisted, no
                        // follow-up action runs, and false is returned.
                        if (operationStatus == false)
                        {
                            return false;
                        }

                        restartRequired |= page.RestartRequired;
                        closeTabRequired |= page.CloseTabRequired;
                        page.IsDirty = false;
                    }
                    catch (Exception e)
                    {
                        TraceService.Trace(TraceLevel.Error, Common.Resources.ResourceService.GetString("ClientConfigurationConfigurationWindowErrorConfigurationUpdate"), e.Message);
                        ServiceLog.Error(e);
                        return false;
                    }
                }

                // Reached only when every page saved without failing or throwing.
                ApplicationConfigurationService.Save();
                ApplicationConfigurationService.UpdateApplication(ConfigurationUpdateSource.UserConfigurationPages);
            }
            catch (Exception e)
            {
                // Errors from persisting or updating the application are logged, and execution
                // continues to the follow-up actions below, returning true.
                TraceService.Trace(TraceLevel.Error, Common.Resources.ResourceService.GetString("ClientConfigurationConfigurationWindowErrorConfigurationUpdate"), e.Message);
                ServiceLog.Error(e);
            }
            finally
            {
                WorkspaceManager.Working = false;
            }

            // The follow-ups run after Working is cleared: a restart first, then closing all tabs.
            if (restartRequired)
            {
                new Configuration.Commands.RestartCommand().Run();
            }

            if (closeTabRequired)
            {
                new Configuration.Commands.CloseAllTabsCommand().Run();
            }

            // The reopen message appears only if some page requested it and at least one project
            // is open.
            if (ProjectService.ProjectsCount > 0)
            {
                if (reopenRequired)
                {
                    MessageService.Show(Common.Resources.ResourceService.GetString("ReopenProjectsForNewSettings_MSG"), ServiceManager.Get<ApplicationService>().Product);
                }
            }

            return true;
        }

        private bool CanRunOkCommands(object obj)
        {
            // Does not require dirty pages, so OK stays enabled with no changes and then just
            // closes.
            return CurrentPage.IsValid;
        }

        private bool CanRunSaveCommands(object obj)
        {
            return PagesAreDirty && CurrentPage.IsValid;
        }

        private void RunOkCommand(object obj)
        {
            var doClose = true;

            if (PagesAreDirty)
            {
                // The window stays open when Apply returns false, so the user can correct the
                // failing page.
                doClose = RunApplyCommand(null);
            }

            if (doClose)
            {
                Close();
            }
        }

        /// <summary>
        /// Shared by Cancel and Load, so both are always enabled.
        /// </summary>
        private static bool CanRunCancelCommand(object obj)
        {
            return true;
        }

        private void RunCancelCommand(object obj)
        {
            // Reverts unsaved changes before closing; UndoUnsavedChanges logs page failures rather
            // than throwing them, so Close still runs.
            UndoUnsavedChanges();

            Close();
        }

        private bool CanRunSaveConfigurationCommand(object obj)
        {
            return !PagesAreDirty && CurrentPage.IsValid;
        }

        public void RunSaveConfigurationCommand(object parameter)
        {
            ConfigurationHelper.SaveConfiguration();
        }

        public void RunLoadConfigurationCommand(object parameter)
        {
            // Cancel is the default result, so dismissing the dialog loads nothing.
            var loadConfigurationMessage = MessageBox.Show(Common.Resources.ResourceService.GetString("ConfigurationWindowWarningLoadConfig"), Common.Resources.ResourceService.GetString("PresentationConfigurationConfigurationWindowLoadConfiguration"), MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel);

            if (loadConfigurationMessage == MessageBoxResult.OK)
            {
                var operationStatus = ConfigurationHelper.LoadConfiguration();

                var restartRequired = false;
                // If loading fails, pages are neither refreshed nor cleaned.
                if (operationStatus)
                {
                    foreach (var page in Pages)
                    {
                        // Each page is refreshed and then marked clean, so the loaded values do
                        // not count as unsaved edits.
                        page.Refresh();
                        if (page.RestartRequired)
                        {
                            restartRequired = true;
                        }
                        page.IsDirty = false;
                    }

                    // Raised without changing the value, so bindings to the current page re-read
                    // its refreshed state.
                    OnPropertyChanged("CurrentPage");

                    // Unlike Apply, which restarts without asking, this path lets the user decline
                    // the restart.
                    if (restartRequired)
                    {
                        var result = MessageService.Show(Common.Resources.ResourceService.GetString("ClientConfigurationGeneralConfigurationWindowRestartRequired"), Common.Resources.ResourceService.GetString("ClientConfigurationGeneralConfigurationPageChangeLanguageTitle"), MessageInput.YesNo, MessageType.Warning);
                        if (result == MessageResponse.Yes)
                        {
                            new Configuration.Commands.RestartCommand().Run();
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Reverts each shared configuration object by calling UndoChanges and then
        /// InitializeProperties(true), object by object; UndoUnsavedChanges calls this before the
        /// per-page cancels.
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
    }
}
