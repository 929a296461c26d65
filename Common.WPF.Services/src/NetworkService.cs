/*
 * Tracks internet reachability by sending a HEAD request to a configured URL, and notifies
 * registered listeners when the result flips. The static constructor runs one check on a
 * background task, and StartActiveCheck adds a timer that repeats the check at a set interval.
 * Every check ends by writing IsNetworkOnline, whose setter logs the change and calls each live
 * listener only when the value actually changes. Listeners are held through weak references and
 * are pruned once their targets are collected, both while notifying and while unregistering.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Zalvetor.Logger;

namespace Common.WPF.Services
{
    /// <summary>
    /// Used to check network connectivity.
    /// network status is maintained by a timer that will check every X the connectivity status.
    /// IsNetworkOnline always returns current network status.
    /// </summary>

    public static class NetworkService
    {
        private const string InternetConnectivityProxyPingSiteSetting = "NetworkProbeUrl";
        private const string InternetConnectivityPingSite = "www.vendor-home.example";
        /// <summary>
        /// Timeout in milliseconds for the HEAD request, so one check can block its thread for up
        /// to 10 seconds.
        /// </summary>
        private const int TimeoutGrace = 10000;
        /// <summary>
        /// The default interval of the active check. StartActiveCheck replaces it with whatever
        /// interval it is given.
        /// </summary>
        private static TimeSpan _timerInterval = TimeSpan.FromMinutes(5);
        private static readonly List<WeakReference> _listeners = new List<WeakReference>();
        private static readonly object _listenersSync = new object();
        private static readonly object _networkTimerSync = new object();
        private static readonly object _lastErrorSync = new object();
        /// <summary>
        /// Stored as an int so that Interlocked.Exchange can be used: 1 means online and 0 means
        /// offline. It starts as online and stays that way until the first check finishes.
        /// </summary>
        private static int _isNetworkOnline = 1;
        private static Timer _networkTimer;
        private static Exception _lastError;
        static NetworkService()
        {
            // The first check runs off the calling thread, so the first use of the class does not
            // wait on the network request.
            Task.Factory.StartNew(() => CheckNetworkStatus());
        }

        /// <summary>
        /// The URL that the probe asks with a HEAD request: the setting NetworkProbeUrl, unless set
        /// here. Unset, nothing is asked and the network counts as offline.
        /// </summary>
        public static string InternetConnectivityProxyPingSite { get; set; } = ConfigurationManager.AppSettings[InternetConnectivityProxyPingSiteSetting];

        /// <summary>
        /// Reflects the interval last passed to StartActiveCheck, or five minutes if none was
        /// passed.
        /// </summary>
        public static TimeSpan RefreshTime
        {
            get { return _timerInterval; }
        }

        /// <summary>
        /// Sends an ICMP echo request with a 32-byte ASCII payload and DontFragment set. Any
        /// exception, including an unresolvable address, yields false. The result does not affect
        /// IsNetworkOnline.
        /// </summary>
        public static bool Ping(string address, int timeout = 2000)
        {
            try
            {
                var myPing = new Ping();
                var pingOptions = new PingOptions(){DontFragment = true};

                const string data = "aaaaaaaaaaaaaaaaaaaaaaaaaaaaaaaa";
                var buffer = System.Text.Encoding.ASCII.GetBytes(data);
                var reply = myPing.Send(address, timeout, buffer, pingOptions);
                return (reply.Status == IPStatus.Success);
            }
            catch (Exception)
            {

            }
            return false;
        }

        private static void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            CheckNetworkStatus();
        }

        /// <summary>
        /// Loss of availability marks the network offline without a probe. Regained availability
        /// still runs the HEAD probe, because a local connection does not show the probe URL is
        /// reachable.
        /// </summary>
        private static void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            if (e.IsAvailable)
            {
                CheckNetworkStatus();
            }
            else
            {
                IsNetworkOnline = false;
            }
        }

        private static void TimerCheckNetwork(object state)
        {
            CheckNetworkStatus();
        }

        /// <summary>
        /// A null argument keeps the current interval. A running timer is replaced, and the first
        /// new check comes one full interval later rather than at once; for example, five minutes
        /// gives a due time and period of 300000 ms.
        /// </summary>
        public static void StartActiveCheck(TimeSpan? time = null)
        {
            lock (_networkTimerSync)
            {
                if (time == null)
                {
                    time = _timerInterval;
                }

                if (_networkTimer != null)
                {
                    // StopActiveCheck takes the same lock, and the lock is re-entrant on this
                    // thread, so calling it here does not block.
                    StopActiveCheck();
                }
                _timerInterval = time.Value;
                var intTime = (int)time.Value.TotalMilliseconds;
                _networkTimer = new Timer(TimerCheckNetwork, null, intTime, intTime);
                LoggerService.WriteInfo("Network active check set: {0}", _timerInterval);
            }
        }

        public static void StopActiveCheck()
        {
            lock (_networkTimerSync)
            {
                if (_networkTimer != null)
                {
                    _networkTimer.Dispose();
                }
                _networkTimer = null;
            }
        }

        /// <summary>
        /// Runs synchronously on the caller's thread. An unset or non-absolute URL marks the
        /// network offline without sending a request. Otherwise any response counts as online,
        /// while a WebException, which HttpWebRequest also raises for timeouts and HTTP error
        /// statuses, counts as offline. Exceptions of other types propagate and leave the status
        /// unchanged.
        /// </summary>
        public static bool CheckNetworkStatus()
        {
            Uri site;
            if (!Uri.TryCreate(InternetConnectivityProxyPingSite, UriKind.Absolute, out site))
            {
                IsNetworkOnline = false;
                return false;
            }
            var request = (HttpWebRequest)WebRequest.Create(site);
            request.UserAgent = "Zalvetor-Forensic-App-Keep-Alive";
            request.Method = "HEAD";
            request.Timeout = TimeoutGrace;
            var result = false;

            try
            {
                using (WebResponse webresponse = request.GetResponse())
                {
                    result = true;
                    webresponse.Close();
                }


                // A successful probe clears the previous failure.
                lock (_lastErrorSync)
                {
                    LastError = null;
                }
            }
            catch (WebException ex)
            {
                // Both branches record the new failure and log its message, so every failed check
                // is logged.
                lock (_lastErrorSync)
                {
                    if (LastError != null &&
                        LastError.Message != ex.Message)
                    {
                        LastError = ex;
                        LoggerService.WriteInfo("No internet connection found: {0}", ex.Message);
                    }
                    else
                    {
                        LastError = ex;
                        LoggerService.WriteInfo("No internet connection found: {0}", ex.Message);
                    }
                }
            }

            // The setter notifies listeners only if this result differs from the stored status.
            IsNetworkOnline = result;
            return result;
        }

        /// <summary>
        /// Duplicates are not checked, so a listener registered twice is notified twice.
        /// </summary>
        public static void RegisterToNetworkChanges(IWeakEventListener listener)
        {
            lock (_listenersSync)
            {
                _listeners.Add(new WeakReference(listener));
            }
        }

        /// <summary>
        /// Walks the list backwards so that RemoveAt does not skip entries. Every entry equal to
        /// the listener is removed, along with entries whose targets have been collected.
        /// </summary>
        public static void UnRegisterToNetworkChanges(IWeakEventListener listener)
        {
            lock (_listenersSync)
            {
                for (int i = _listeners.Count - 1; i >= 0; i--)
                {
                    WeakReference current = _listeners[i];
                    if (_listeners[i].IsAlive)
                    {
                        IWeakEventListener currentListener = current.Target as IWeakEventListener;
                        if (Equals(listener, currentListener))
                        {
                            _listeners.RemoveAt(i);
                        }
                    }
                    else
                    {
                        _listeners.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Listeners are called synchronously on the thread that ran the check, while the list lock
        /// is held. Callbacks must read IsNetworkOnline themselves, because they receive a null
        /// sender and empty arguments.
        /// </summary>
        public static bool IsNetworkOnline
        {
            get { return _isNetworkOnline == 1; }
            private set
            {
                var newValue = value ? 1 : 0;
                if (newValue != _isNetworkOnline)
                {
                    LoggerService.WriteInfo("Network status changed: {0}", newValue);
                    Interlocked.Exchange(ref _isNetworkOnline, newValue);
                    lock (_listenersSync)
                    {
                        for (int i = _listeners.Count - 1; i >= 0; i--)
                        {
                            // The target is copied into a local before IsAlive is tested. The
                            // local is a strong reference, so a listener found alive cannot be
                            // collected before it is called.
                            object currentListener = _listeners[i].Target;
                            if (_listeners[i].IsAlive)
                            {
                                var taget = (IWeakEventListener)currentListener;
                                taget.ReceiveWeakEvent(typeof(NetworkService), null, EventArgs.Empty);
                            }
                            else
                            {
                                _listeners.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Holds the WebException from the latest failed check, or null after a successful one.
        /// </summary>
        public static Exception LastError
        {
            get { return _lastError; }
            private set { _lastError = value; }
        }
    }
}
