/*
 * Wraps WebClient so that a download is cancelled when progress stops for too long or when the
 * network goes offline. GetWebRequest starts a timer whose due time and period are both Timeout.
 * Each progress event sets IsWorking, and each timer tick checks the flag and then clears it, so a
 * tick that finds it clear cancels the download. Network changes arrive from NetworkService
 * through ReceiveWeakEvent. OnDownloadFileCompleted disposes the timer and, when an abort stored a
 * message in Error, reports that message instead of a plain cancellation.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Threading;
using System.Windows;
using Zalvetor.Logger;

namespace Common.WPF.Services.Download
{
    public class TimeoutManagedWebClient : WebClient, IWeakEventListener
    {
        /// <summary>
        /// The default timeout is in milliseconds: 300000 ms, which the abort log reports as 300
        /// seconds.
        /// </summary>
        private const int TIMEOUT_INTERVAL = 300000;
        /// <summary>
        /// Guards IsWorking, because the timer callback runs on a thread-pool thread while progress
        /// events arrive on another thread.
        /// </summary>
        private readonly object _isWorkingSync = new object();
        private readonly string _downLoadAbortedTimeOut;
        private readonly string _downloadNetworkNotAvailable;
        private Timer _watchTimer;
        private bool _isWorking;
        private uint _timeout;

        public TimeoutManagedWebClient(string downLoadAbortedTimeOut, string downloadNetworkNotAvailable, uint timeout = TIMEOUT_INTERVAL)
        {
            Timeout = timeout;
            _downLoadAbortedTimeOut = downLoadAbortedTimeOut;
            _downloadNetworkNotAvailable = downloadNetworkNotAvailable;

            // NetworkService holds only a weak reference to the client, so this registration does
            // not keep the client alive.
            NetworkService.RegisterToNetworkChanges(this);
        }

        #region Properties

        public uint Timeout
        {
            get { return _timeout; }
            private set { _timeout = value; }
        }

        private bool IsWorking
        {
            get
            {
                lock (_isWorkingSync)
                {
                    return _isWorking;
                }
            }
            set
            {
                lock (_isWorkingSync)
                {
                    _isWorking = value;
                }
            }
        }

        public bool WasCanceled { get; private set; }

        public string Error { get; private set; }

        #endregion

        #region Public functions

        /// <summary>
        /// Hides the base method rather than overriding it, so a call made through a plain
        /// WebClient reference skips this and leaves WasCanceled false.
        /// </summary>
        public new void CancelAsync()
        {
            WasCanceled = true;
            Cancel();
        }

        /// <summary>
        /// Internal aborts use this to cancel without marking the download as cancelled by the
        /// user.
        /// </summary>
        private void Cancel()
        {
            base.CancelAsync();
        }

        #endregion

        #region WebClient Overrides

        /// <summary>
        /// Because the flag is cleared on every tick, a stalled download is caught between one and
        /// two intervals after its last progress event. With the default of 300 s, progress at 10 s
        /// lets the 300 s tick pass, and the 600 s tick aborts.
        /// </summary>
        private void TimerCheckAlive(object state)
        {
            if (IsWorking == false)
            {
                LoggerService.WriteError(String.Format("Download aborted , no progress over {0} sec", TimeSpan.FromMilliseconds(Timeout).TotalSeconds));
                // The field is read once, so the null check and the Dispose act on the same timer.
                // Disposing it stops further ticks.
                Timer timer = _watchTimer;
                if (timer != null)
                {
                    timer.Dispose();
                }
                // Error is set before cancelling so that OnDownloadFileCompleted sees it when the
                // cancellation completes.
                Error = _downLoadAbortedTimeOut;
                WasCanceled = false;
                Cancel();
            }
            // This clears the flag, so the next tick passes only if new progress arrives before
            // it.
            IsWorking = false;
        }
        #endregion

        /// <summary>
        /// Every new request replaces the previous watch timer and clears any earlier Error, so the
        /// timeout state belongs to the current download only.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            if (_watchTimer != null)
            {
                _watchTimer.Dispose();
            }

            Error = null;
            _watchTimer = new Timer(TimerCheckAlive, null, Timeout, Timeout);

            return base.GetWebRequest(address);
        }

        protected override void OnDownloadProgressChanged(DownloadProgressChangedEventArgs e)
        {
            IsWorking = true;
            base.OnDownloadProgressChanged(e);
        }

        /// <summary>
        /// Runs for normal completion, user cancellation and the aborts raised by the timer or by a
        /// network change.
        /// </summary>
        protected override void OnDownloadFileCompleted(AsyncCompletedEventArgs e)
        {
            if (_watchTimer != null)
            {
                _watchTimer.Dispose();
                _watchTimer = null;
            }

            IsWorking = false;

            // After a timeout or network abort, the cancellation arguments are replaced by an
            // exception carrying the stored message, with the cancelled flag set to false.
            // Subscribers therefore see an error rather than a cancel.
            if (!String.IsNullOrWhiteSpace(Error))
            {
                base.OnDownloadFileCompleted(new AsyncCompletedEventArgs(new Exception(Error), false, null));
            }
            else
            {
                if (e.Error != null)
                {
                    LoggerService.WriteError(e.Error);
                }
                base.OnDownloadFileCompleted(e);
            }
        }

        /// <summary>
        /// NetworkService calls this on every change of network status, in either direction. Only a
        /// change to offline aborts the download. Every call returns true.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (!NetworkService.IsNetworkOnline)
            {
                LoggerService.WriteError("Download aborted , network not available.");

                if (_watchTimer != null)
                {
                    _watchTimer.Dispose();
                    _watchTimer = null;
                }

                Error = _downloadNetworkNotAvailable;
                WasCanceled = false;
                Cancel();
            } 
            return true;
        }
    }
}
