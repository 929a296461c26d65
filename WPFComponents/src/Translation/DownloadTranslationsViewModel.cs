/*
 * Downloads a translation package from the URL in the TranslationPackageURL app setting to a
 * temporary zip file, then installs it, exposing progress and cancel state for binding. Start
 * picks a free file name and begins an asynchronous download. WebClient progress events update
 * Progress. The completion handler closes on cancel, reports an error and closes on failure, or
 * otherwise runs the installation on a background task. The installation result is handled on the
 * synchronization context captured at that point, which shows an error on a false result and then
 * raises RequestClose.
 */
namespace WPFComponents.Translation
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Net;
    using System.Configuration;
    using System.Threading.Tasks;
    using System.Windows;

    using Zalvetor.Logger;

    using LorroTix;

    using Common.Resources;

    using global::Services.Logger;


    public class DownloadTranslationsViewModel : NotifyPropertyChangedBase
    {
        public event EventHandler RequestClose;

        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed between the
        /// check and the call cannot cause a null invocation.
        /// </summary>
        private void InvokeRequestClose()
        {
            EventHandler handler = RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private string _path;

        /// <summary>
        /// One client is shared by Start and Stop, so Stop can cancel the download that Start
        /// began.
        /// </summary>
        private readonly WebClient _client = new WebClient();

        private bool _canCancel;

        /// <summary>
        /// Holds a fraction from 0 to 1, not a percentage; see ClientDownloadProgressChanged.
        /// </summary>
        private double _progress;

        private bool _isInstalling;

        public DownloadTranslationsViewModel()
        {
            _canCancel = true;
        }

        public bool CanCancel
        {
            get
            {
                return _canCancel;
            }

            set
            {
                _canCancel = value;
                RaisePropertyChanged("CanCancel");
            }
        }

        public double Progress
        {
            get
            {
                return _progress;
            }

            set
            {
                _progress = value;
                RaisePropertyChanged("Progress");
            }
        }

        public bool IsInstalling
        {
            get
            {
                return _isInstalling;
            }

            set
            {
                _isInstalling = value;
                RaisePropertyChanged("IsInstalling");
            }
        }

        public void Start()
        {
            try
            {
                string url = ConfigurationManager.AppSettings["TranslationPackageURL"];
                _path = Path.Combine(System.IO.Path.GetTempPath(), "TranslationSetup.zip");

                // If TranslationSetup.zip already exists, this tries TranslationSetup1.zip, then
                // TranslationSetup2.zip, and so on until a name is free.
                for (int i = 1; System.IO.File.Exists(_path); i++)
                {
                    _path = Path.Combine(System.IO.Path.GetTempPath(), string.Concat("TranslationSetup", i, ".zip"));
                }

                _client.DownloadProgressChanged += this.ClientDownloadProgressChanged;
                _client.DownloadFileCompleted += this.ClientDownloadFileCompleted;
                // Returns at once; results arrive only through the two handlers attached above.
                _client.DownloadFileAsync(new Uri(url), _path);
            }
            catch (Exception exc)
            {
                // A failure while reading the setting, building the Uri or starting the download
                // is logged, and the window is asked to close.
                LoggerService.WriteError("An error occured while downloading translation package.");
                LoggerService.WriteError(exc);
                this.InvokeRequestClose();
            }
        }

        private void ClientDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Cleared first because once the download has ended, whichever way it ended, there is
            // nothing left to cancel.
            CanCancel = false;
            if (e.Cancelled)
            {
                this.InvokeRequestClose();
                return;
            }

            if (e.Error != null)
            {
                ServiceLog.Error("An error occured while downloading translation package.");
                ServiceLog.Error(e.Error);
                MessageBox.Show(ResourceService.GetString("DownloadTranslationsUnknownError_MSG"), ResourceService.GetString("DownloadTranslationsWindowTitle_D"), MessageBoxButton.OK, MessageBoxImage.Error);
                this.InvokeRequestClose();
                return;
            }

            // The install runs on a thread-pool task, and its continuation is scheduled on the
            // synchronization context current here, so the message box and RequestClose run there.
            this.IsInstalling = true;
            Task.Factory.StartNew(() => TranslationCommands.InstallPackage(_path, true)).ContinueWith((installationTask) => OnInstallationFinished(installationTask), TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void OnInstallationFinished(Task<bool> installationTask)
        {
            // A false result from InstallPackage shows an error; in either case the window is
            // closed afterwards.
            if (!installationTask.Result)
            {
                MessageBox.Show(ResourceService.GetString("InstallTranslationsPackageUnknownError_MSG"), ResourceService.GetString("DownloadTranslationsWindowTitle_D"), MessageBoxButton.OK, MessageBoxImage.Error);
            }

            this.InvokeRequestClose();
        }

        private void ClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Converts WebClient's 0–100 percentage to a fraction; for example, 45 becomes 0.45.
            Progress = e.ProgressPercentage / 100.0;
        }

        /// <summary>
        /// A cancelled download finishes through ClientDownloadFileCompleted with Cancelled set,
        /// which raises RequestClose. When no download is running, only CanCancel changes.
        /// </summary>
        public void Stop()
        {
            CanCancel = false;
            try
            {
                if (_client.IsBusy)
                {
                    _client.CancelAsync();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
