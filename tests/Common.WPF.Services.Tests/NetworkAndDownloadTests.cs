using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Common.WPF.Services.Download;
using Xunit;

namespace Common.WPF.Services.Tests
{
    /// <summary>
    /// The network watch and the downloads that give up. The watch's probe asks the URL that its
    /// setting names, here on this machine; the network goes offline once per process, so both
    /// jobs are checked in one test, in order.
    /// </summary>
    public class NetworkAndDownloadTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

        private class Listener : IWeakEventListener
        {
            public readonly ManualResetEvent Notified = new ManualResetEvent(false);
            public Type ManagerType;

            public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
            {
                ManagerType = managerType;
                Notified.Set();
                return true;
            }
        }

        /// <summary>
        /// A one-request HTTP server: it announces a large body, sends a first chunk, then sends
        /// more every 50 ms when trickle is set, or nothing at all.
        /// </summary>
        private static Uri Serve(bool trickle, CancellationToken stop)
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            int port = ((IPEndPoint)server.LocalEndpoint).Port;
            Task.Run(() =>
            {
                using (TcpClient client = server.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    var request = new byte[4096];
                    stream.Read(request, 0, request.Length);
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/octet-stream\r\nContent-Length: 10000000\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(new byte[1024], 0, 1024);
                    try
                    {
                        while (!stop.WaitHandle.WaitOne(50))
                        {
                            if (trickle)
                            {
                                stream.Write(new byte[64], 0, 64);
                            }
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
                server.Stop();
            });
            return new Uri("http://127.0.0.1:" + port + "/package.bin");
        }

        /// <summary>
        /// Started off the test's synchronization context, so completion is raised on a pool thread.
        /// </summary>
        private static AsyncCompletedEventArgs Download(TimeoutManagedWebClient client, Uri address, Action whileRunning)
        {
            AsyncCompletedEventArgs completed = null;
            var done = new ManualResetEvent(false);
            client.DownloadFileCompleted += (s, e) => { completed = e; done.Set(); };
            string file = Path.GetTempFileName();
            try
            {
                Task.Run(() => client.DownloadFileAsync(address, file)).Wait();
                whileRunning();
                Assert.True(done.WaitOne(Wait), "download did not end");
            }
            finally
            {
                File.Delete(file);
            }
            return completed;
        }

        [Fact]
        public void NetworkGoesOffline_ListenersAreTold_AndDownloadsGiveUpWhenOfflineOrIdle()
        {
            // The probe asks a port of this machine where nothing listens: the network goes offline.
            var listener = new Listener();
            NetworkService.RegisterToNetworkChanges(listener);
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            NetworkService.InternetConnectivityProxyPingSite = "http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/";
            closed.Stop();
            Assert.False(NetworkService.CheckNetworkStatus());
            Assert.True(listener.Notified.WaitOne(Wait), "no network change was reported");
            Assert.Equal(typeof(NetworkService), listener.ManagerType);
            Assert.False(NetworkService.IsNetworkOnline);
            Assert.NotNull(NetworkService.LastError);
            NetworkService.UnRegisterToNetworkChanges(listener);

            using (var stop = new CancellationTokenSource())
            using (var client = new TimeoutManagedWebClient("idle", "offline", 30000))
            {
                // A download still receiving data gives up when the watch reports the network gone.
                AsyncCompletedEventArgs result = Download(client, Serve(true, stop.Token),
                    () => client.ReceiveWeakEvent(typeof(NetworkService), null, EventArgs.Empty));
                stop.Cancel();
                Assert.Equal("offline", result.Error.Message);
                Assert.False(result.Cancelled);
                Assert.False(client.WasCanceled);
            }

            using (var stop = new CancellationTokenSource())
            using (var client = new TimeoutManagedWebClient("idle", "offline", 300))
            {
                // A download that stops receiving data gives up after the idle timeout.
                AsyncCompletedEventArgs result = Download(client, Serve(false, stop.Token), () => { });
                stop.Cancel();
                Assert.Equal("idle", result.Error.Message);
                Assert.False(client.WasCanceled);
            }

            using (var stop = new CancellationTokenSource())
            using (var client = new TimeoutManagedWebClient("idle", "offline", 30000))
            {
                // A user cancel is told apart from the automatic ones.
                AsyncCompletedEventArgs result = Download(client, Serve(true, stop.Token), () => client.CancelAsync());
                stop.Cancel();
                Assert.True(result.Cancelled);
                Assert.True(client.WasCanceled);
                Assert.Null(client.Error);
            }

            using (var stop = new CancellationTokenSource())
            {
                // Once the probe's URL answers, the network is online again.
                NetworkService.InternetConnectivityProxyPingSite = Serve(false, stop.Token).ToString();
                Assert.True(NetworkService.CheckNetworkStatus());
                Assert.True(NetworkService.IsNetworkOnline);
                stop.Cancel();
            }
        }
    }
}
