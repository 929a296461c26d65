/*
 * Backs the welcome screen. It keeps a bindable list of recent files in step with
 * RecentFilesService and raises events when the user asks to open a file or the settings. Updates
 * from the service and from completed chain runs are queued onto the view's dispatcher, which
 * reloads the list or re-queries command availability. License events come back through
 * ReceiveWeakEvent and rebuild the welcome heading. Opening a recent file is allowed only while no
 * file is loading and no chain is running.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Common.Resources;
using Logic.Services.Chain;
using Logic.Services.Events.ChainService;
using Logic.Services.FileLoad;
using Logic.Services.RecentFiles;
using Microsoft.Practices.Prism.Events;
using Services.Application;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.WelcomeScreen
{
    public class RecentFilesViewModel : BaseViewModel, IWeakEventListener
    {
        public event Action<string, Guid> FileOpenRequested;
        public event EventHandler SettingsOpenRequested;

        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// The heading is the localized welcome text followed by the product name. ReceiveWeakEvent
        /// rebuilds it the same way.
        /// </summary>
        private string _welcomeString = ResourceService.GetString("ClientWelcomeScreenWelcomeText") + ServiceManager.Get<ApplicationService>().Product;
        private ICommand _removeRecentFileCommand;

        public RecentFilesViewModel(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
            RecentFiles = new ObservableCollection<RecentFileConfiglet>();

            // Fills the list once on the constructing thread before the update event is
            // subscribed, so the screen shows current items straight away.
            ReloadItems();
            RecentFilesService.RecentFilesListUpdated += OnRecentFilesListUpdated;

            ServiceManager.Get<IEventAggregator>().GetEvent<ChainCompletedEvent>().Subscribe(ChainRunCompleted);

            _removeRecentFileCommand = new ActionCommand<string>(RemoveRecentFileCommand_Execute);

            // License notifications arrive through ReceiveWeakEvent.
            ServiceManager.Get<ILicenseService>().RegisterWeakEvent(this);
        }

        public void OnSettingsOpenRequested()
        {
            if (SettingsOpenRequested != null)
            {
                SettingsOpenRequested(this, EventArgs.Empty);
            }
        }

        private void OnFileOpenRequested(string path, Guid loaderGuid)
        {
            if (FileOpenRequested != null)
            {
                FileOpenRequested(path, loaderGuid);
            }
        }

        private void OnRecentFilesListUpdated(object sender, EventArgs eventArgs)
        {
            // The reload is queued on the view's dispatcher rather than run on the raising thread,
            // so the collection the UI binds to is only changed through that dispatcher.
            _dispatcher.BeginInvoke(new Action(ReloadItems));
        }

        private void ReloadItems()
        {
            // Clearing and refilling rebuilds the list to match the service exactly, including its
            // order, instead of merging changes.
            RecentFiles.Clear();

            var items = RecentFilesService.GetRecentFiles();
            foreach (var item in items)
            {
                RecentFiles.Add(item);
            }

            // Makes WPF re-evaluate CanExecute for all commands, so commands such as
            // OpenFileCommand reflect the new state.
            CommandManager.InvalidateRequerySuggested();
        }

        public ObservableCollection<RecentFileConfiglet> RecentFiles { get; private set; }

        public string WelcomeHeading
        {
            get { return _welcomeString; }
            set
            {
                _welcomeString = value;
                OnPropertyChanged("WelcomeHeading");
            }
        }

        public ICommand RemoveRecentFileCommand
        {
            get { return _removeRecentFileCommand; }
        }

        private void RemoveRecentFileCommand_Execute(string file)
        {
            RecentFilesService.RemoveRecentFile(file);
        }

        public ActionCommand<RecentFileConfiglet> OpenFileCommand
        {
            get
            {
                // Each get builds a new command. A null argument still raises FileOpenRequested,
                // but with a null path and Guid.Empty, so listeners must handle that case.
                return new ActionCommand<RecentFileConfiglet>(
                    rf =>
                    {
                        if (rf == null)
                        {
                            OnFileOpenRequested(null, Guid.Empty);
                            return;
                        }
                        OnFileOpenRequested(rf.Path, rf.LoaderGuid);
                    }
                    ,
                    crg => !FileLoadService.IsLoading && !ChainService.IsChainRunning
                    );
            }
        }

        public ActionCommand<string> OpenPathCommand
        {
            get
            {
                return new ActionCommand<string>(
                    s =>
                    {
                        // The folder of the stored file path, for example C:\data for
                        // C:\data\case.db. A null path gives null, which Directory.Exists reports
                        // as missing, so the warning is shown.
                        var directoryName = Path.GetDirectoryName(s);
                        if (!Directory.Exists(directoryName))
                        {
                            System.Windows.Forms.MessageBox.Show(
                                ResourceService.GetString("WPFComponentsWelcomeScreenRecentFilesViewModelPathDoesNotExist", directoryName),
                                ResourceService.GetString("ClientWorkspaceCommandRecentFiles"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                            return;
                        }
                        // Starting a folder path opens it in the system shell.
                        System.Diagnostics.Process.Start(directoryName);
                    });
            }
        }

        public ICommand ClearRecentFilesCommand
        {
            get
            {
                // The list empties itself when the service announces the cleared list.
                return new Commands.DispatcherCommand(ResourceService.GetString("ClientWorkspaceDefaultMenuStripClearRecentFiles"), null,
                    o => new Workspace.Command.ClearRecentFilesCommand().Run());
            }
        }

        public ActionCommand OpenSettingsCommand
        {
            get
            {
                return new ActionCommand(OnSettingsOpenRequested);
            }
        }

        private void ChainRunCompleted(EventArgs e)
        {
            // Queued on the dispatcher so that OpenFileCommand, disabled while a chain runs, can
            // become enabled again once the chain completes.
            _dispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only events from a license service manager are handled. Returning false tells the
            // weak event manager that this listener did not handle the event.
            if (typeof(ILicenseService).IsAssignableFrom(managerType))
            {
                // Going through the WelcomeHeading setter raises PropertyChanged, so the bound
                // heading refreshes.
                WelcomeHeading = ResourceService.GetString("ClientWelcomeScreenWelcomeText") + ServiceManager.Get<ApplicationService>().Product;
                return true;
            }
            return false;
        }
    }
}
