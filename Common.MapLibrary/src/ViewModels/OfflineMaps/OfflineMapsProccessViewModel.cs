/*
 * Drives a dialog that installs an offline map package or tile database into a destination folder.
 * The user picks a folder, then a file. StartInstallation passes both to
 * IOfflineMapPackageService.InstallAsync along with a shared cancellation token and a progress
 * callback. TaskInstallCompleted then turns the task's outcome into Error text and the Stopped
 * state. State moves from Idle to Runing to Stopped, and the browse and select commands are
 * enabled only while it is Idle. Cancelling, by the command or by setting DialogResult to false,
 * cancels the token.
 */
namespace Common.MapLibrary.ViewModels.OfflineMaps
{
    using Zalvetor.Common.Services.Interfaces;

    using Common.MapLibrary.Exceptions;
    using Common.MapLibrary.Models;
    using Common.MapLibrary.Services;
    using Common.Resources;

    using LorroTix;

    using Microsoft.Practices.Prism.Commands;

    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Windows.Input;

    public class OfflineMapsProccessViewModel : NotifyPropertyChangedBase
    {
        /// <summary>
        /// Used as the package filter in the open dialog, next to the fixed mbtiles filter.
        /// </summary>
        private const string SourceFileExtension = "zip";
        #region [  Ctors  ]
        public OfflineMapsProccessViewModel(IOfflineMapPackageService offlineService)
        {
            if (offlineService == null)
            {
                throw new ArgumentNullException("offlineService");
            }

            // The commands are created before State and Destination are assigned, because both
            // setters call RaiseCanExecuteChanged on them.
            CancelCommand = new DelegateCommand(CancelCommandExecute);
            CloseCommand = new DelegateCommand(CloseCommandExecute);
            SelectFileCommand = new DelegateCommand(SelectFileCommandExecute, SelectFileCommandCanExecute);
            ShowMoreInfoCommand = new DelegateCommand(ShowMoreInfoCommandExecute);
            BrowsDestinationCommmand = new DelegateCommand(BrowsDestinationCommmandExecute, BrowsDestinationCommmandCanExecute);

            _cancellationTokenSource = new CancellationTokenSource();
            // Progress<double> captures the synchronization context of the thread that constructs
            // it, so ProgressChanged reports are posted back to that context instead of running on
            // the installer's thread.
            _progressHandler = new Progress<double>(ProgressChanged);
            _offlineService = offlineService;

            State = ProgressStatuses.Idle;

            Title = ResourceService.GetString("ML_InstallOfflineMapsTitle");

            // The folder starts as the service's own Path; an empty value keeps SelectFileCommand
            // disabled until a folder is chosen.
            Destination = _offlineService.Path;
        }
        #endregion

        #region [  Fields  ]
        private bool? _dialogResult;
        private IProgress<double> _progressHandler;
        private double _progress;
        private CancellationTokenSource _cancellationTokenSource;
        private ProgressStatuses _state;
        private string _error;
        private readonly IOfflineMapPackageService _offlineService;
        private string _description;
        private bool _showMoreInfo;
        private string _destination;
        #endregion

        #region [  Properties  ]
        #region [  Public  ]
        public string Title { get; set; }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    RaisePropertyChanged("Description");
                }
            }
        }

        public string Destination
        {
            get { return _destination; }
            set
            {
                if (_destination != value)
                {
                    _destination = value;
                    RaisePropertyChanged("Destination");
                    // SelectFileCommandCanExecute depends on Destination, so the button state is
                    // refreshed here.
                    SelectFileCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string Error
        {
            get { return _error; }
            set
            {
                if (_error != value)
                {
                    _error = value;
                    RaisePropertyChanged("Error");
                }
            }
        }

        public double Progress
        {
            get { return _progress; }
            set
            {
                if (_progress != value)
                {
                    _progress = value;
                    RaisePropertyChanged("Progress");
                }
            }
        }

        public bool ShowMoreInfo
        {
            get { return _showMoreInfo; }
            set
            {
                if (_showMoreInfo != value)
                {
                    _showMoreInfo = value;
                    RaisePropertyChanged("ShowMoreInfo");
                }
            }
        }

        public ProgressStatuses State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    RaisePropertyChanged("State");

                    // Browse and select are enabled only in Idle, so every state change refreshes
                    // them; once the state is Runing or Stopped they stay disabled.
                    SelectFileCommand.RaiseCanExecuteChanged();
                    BrowsDestinationCommmand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                if (_dialogResult != value)
                {
                    _dialogResult = value;
                    RaisePropertyChanged("DialogResult");

                    // A false result cancels the install whichever way it is set. Starting from
                    // CancelCommand the chain is: Cancel, set false, this branch, Cancel again,
                    // then set false with no change, so it stops after one repeat.
                    // CancellationTokenSource.Cancel accepts the second call.
                    if (value.HasValue && !value.Value)
                    {
                        CancelCommandExecute();
                    }
                }
            }
        }
        #endregion
        #endregion

        #region [  Commands  ]
        #region [  Public  ]
        public ICommand CancelCommand { get; private set; }
        
        public ICommand ShowMoreInfoCommand { get; private set; }

        public ICommand CloseCommand { get; private set; }

        /// <summary>
        /// Typed as DelegateCommand rather than ICommand so the setters can call
        /// RaiseCanExecuteChanged.
        /// </summary>
        public DelegateCommand SelectFileCommand { get; private set; }

        public DelegateCommand BrowsDestinationCommmand { get; private set; }
        #endregion

        #region [  Private  ]
        private void BrowsDestinationCommmandExecute()
        {
            using (var folderBrowserDialog = new FolderBrowserDialog())
            {
                // The dialog opens on the current folder when one is set; any result other than OK
                // leaves Destination unchanged.
                if (!string.IsNullOrEmpty(Destination))
                {
                    folderBrowserDialog.SelectedPath = Destination;
                    folderBrowserDialog.ShowNewFolderButton = true;
                }

                switch (folderBrowserDialog.ShowDialog())
                {
                    case System.Windows.Forms.DialogResult.OK:
                        Destination = folderBrowserDialog.SelectedPath;
                        break;
                }
            }
        }

        private void ProgressChanged(double value)
        {
            Progress = value;

            // A report of exactly 1 counts as done: 0.4 keeps the state at Runing, while 1.0 sets
            // Stopped, and the completion handler later sets Stopped as well.
            State = value == 1 ? ProgressStatuses.Stopped : ProgressStatuses.Runing;
        }

        private void ShowMoreInfoCommandExecute()
        {
            ShowMoreInfo = true;
        }
        
        private void SelectFileCommandExecute()
        {
            // Builds a Windows Forms filter of label and pattern pairs, here "label
            // (*.zip)|*.zip", and joins it with the mbtiles pair so the dialog offers both file
            // types.
            string offlineMapsPackageExtensions = string.Format("{0} (*.{1})|*.{1}", 
                ResourceService.GetString("ML_OfflineMapsPackage"), 
                SourceFileExtension);

            string offlineMapsDbExtension = string.Format("{0} (*.mbtiles)|*.mbtiles", 
                ResourceService.GetString("ML_OfflineMapsDB"));

            using (var openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Title = ResourceService.GetString("ML_InstallOfflineMapsTitle");
                openFileDialog.Filter = string.Join("|", offlineMapsPackageExtensions, offlineMapsDbExtension);

                // Only OK starts the install; cancelling the file dialog leaves State at Idle.
                switch (openFileDialog.ShowDialog())
                {
                    case System.Windows.Forms.DialogResult.OK:
                        LogService.Info("Start installing map DB from: {0}, to: {1}", openFileDialog.FileName, Destination);
                        StartInstallation(openFileDialog.FileName);
                        break;
                }
            }
        }

        private bool SelectFileCommandCanExecute()
        {
            return State == ProgressStatuses.Idle && !string.IsNullOrEmpty(Destination);
        }

        private bool BrowsDestinationCommmandCanExecute()
        {
            return State == ProgressStatuses.Idle;
        }

        private void CancelCommandExecute()
        {
            _cancellationTokenSource.Cancel();

            DialogResult = false;
        }

        private void CloseCommandExecute()
        {
            DialogResult = true;
        }
        #endregion
        #endregion

        #region [  Methods  ]
        #region [  Private  ]
        private void StartInstallation(string file)
        {
            // Setting Runing first disables browse and select before the install task starts.
            State = ProgressStatuses.Runing;

            var installTask = _offlineService.InstallAsync(
                file,
                Destination, 
                _cancellationTokenSource.Token,
                _progressHandler);
            
            // ContinueWith with no options runs the handler on success, fault and cancellation
            // alike.
            installTask.ContinueWith(TaskInstallCompleted);
        }

        private void TaskInstallCompleted(Task task)
        {
            // A cancelled task has a null Exception, so a cancellation ends in Stopped with no
            // Error text.
            if (task.Exception != null)
            {
                LogService.Error("Failed to install offline package: {0}", task.Exception);

                // task.Exception is an AggregateException; its InnerException is the first wrapped
                // exception, which is checked here for the service's own error type.
                var offlineServiceException = task.Exception.InnerException as OfflineServiceException;

                if (offlineServiceException != null)
                {
                    // The error type's enum name picks the resource key: ZipCorrupted gives
                    // "ML_OfflineServiceErrors_ZipCorrupted", and that text is inserted into the
                    // "ML_OfflineFailedInstall_F0" message.
                    string errorMessage = string.Format("ML_OfflineServiceErrors_{0}", offlineServiceException.ErrorType);

                    switch (offlineServiceException.ErrorType)
                    {
                        case OfflineServiceErrors.ServiceIsMissing:
                        case OfflineServiceErrors.ServiceIsDown:
                        case OfflineServiceErrors.ZipCorrupted:
                        case OfflineServiceErrors.DestinationDirectoryNotFound:
                        case OfflineServiceErrors.NotEnoughFreeDiskSpace:
                        case OfflineServiceErrors.DestinationDirectoryPrivilegesProblem:
                            Error = ResourceService.GetString("ML_OfflineFailedInstall_F0", ResourceService.GetString(errorMessage));
                            break;

                        // Error types other than the six listed, and other exception types below,
                        // get the generic failure text with no detail.
                        default:
                            Error = ResourceService.GetString("ML_OfflineFailedInstall");
                            break;
                    }
                }
                else
                {
                    Error = ResourceService.GetString("ML_OfflineFailedInstall");
                }
            }

            // Reached on every outcome, so every install attempt ends in Stopped.
            State = ProgressStatuses.Stopped;
        }
        #endregion
        #endregion
    }
}
