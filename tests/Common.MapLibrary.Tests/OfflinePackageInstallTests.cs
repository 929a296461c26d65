using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Common.MapLibrary.Exceptions;
using Common.MapLibrary.Models;
using Common.MapLibrary.ViewModels.OfflineMaps;
using Xunit;
using Zalvetor.Common.Services.Interfaces;

namespace Common.MapLibrary.Tests
{
    /// <summary>
    /// The offline map package install dialog: progress while the package service installs, cancel,
    /// and the message for each way an install fails.
    /// </summary>
    public class OfflinePackageInstallTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Reports half way, then waits for the test to let it finish, fail or be cancelled.
        /// </summary>
        private class PackageService : IOfflineMapPackageService
        {
            public readonly TaskCompletionSource<Exception> Finish = new TaskCompletionSource<Exception>();
            public string File, Destination;

            public bool UseOfflineMaps { get { return true; } }
            public bool IsDBInstalled { get { return false; } }
            public string HostName { get { return "localhost"; } }
            public int Port { get { return 0; } }
            public string Path { get { return "/maps"; } }

            public Task InstallAsync(string file, string destination, CancellationToken cancellationToken, IProgress<double> progress)
            {
                File = file;
                Destination = destination;
                return Task.Run(() =>
                {
                    progress.Report(0.5);
                    Task.WaitAny(new Task[] { Finish.Task }, cancellationToken);
                    Exception error = Finish.Task.Result;
                    if (error != null)
                    {
                        throw error;
                    }
                    progress.Report(1.0);
                }, cancellationToken);
            }
        }

        /// <summary>
        /// Built off the test's synchronization context, so progress arrives on pool threads as it
        /// would on the dispatcher. The install is started as the file picker does once a file is
        /// chosen.
        /// </summary>
        private static OfflineMapsProccessViewModel StartInstall(PackageService service)
        {
            var vm = Task.Run(() => new OfflineMapsProccessViewModel(service)).Result;
            Assert.Equal("/maps", vm.Destination);
            Assert.True(((ICommand)vm.SelectFileCommand).CanExecute(null));
            typeof(OfflineMapsProccessViewModel)
                .GetMethod("StartInstallation", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(vm, new object[] { "/downloads/region.zip" });
            return vm;
        }

        private static void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow + Wait;
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "timed out");
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void Install_ReportsProgress_LocksThePickers_AndStopsWhenDone()
        {
            var service = new PackageService();
            var vm = StartInstall(service);

            Assert.Equal("/downloads/region.zip", service.File);
            Assert.Equal("/maps", service.Destination);
            WaitFor(() => vm.Progress == 0.5);
            Assert.Equal(ProgressStatuses.Runing, vm.State);
            Assert.False(((ICommand)vm.SelectFileCommand).CanExecute(null));
            Assert.False(((ICommand)vm.BrowsDestinationCommmand).CanExecute(null));

            service.Finish.SetResult(null);
            WaitFor(() => vm.Progress == 1.0 && vm.State == ProgressStatuses.Stopped);
            Assert.Null(vm.Error);
        }

        [Fact]
        public void Cancel_StopsTheInstall_WithoutAnError()
        {
            var service = new PackageService();
            var vm = StartInstall(service);
            WaitFor(() => vm.Progress == 0.5);

            vm.CancelCommand.Execute(null);

            Assert.False(vm.DialogResult);
            WaitFor(() => vm.State == ProgressStatuses.Stopped);
            Assert.Null(vm.Error);
            Assert.Equal(0.5, vm.Progress);
        }

        [Fact]
        public void Failure_KnownReasonGetsItsMessage_OtherFailuresTheGenericOne()
        {
            var known = new PackageService();
            var vm = StartInstall(known);
            WaitFor(() => vm.Progress == 0.5);
            known.Finish.SetResult(new OfflineServiceException(OfflineServiceErrors.ZipCorrupted));
            WaitFor(() => vm.State == ProgressStatuses.Stopped && vm.Error != null);
            // No strings are loaded in the tests, so each message reads as its resource key.
            Assert.Equal("ML_OfflineFailedInstall_F0", vm.Error);

            var other = new PackageService();
            vm = StartInstall(other);
            WaitFor(() => vm.Progress == 0.5);
            other.Finish.SetResult(new UnauthorizedAccessException());
            WaitFor(() => vm.State == ProgressStatuses.Stopped && vm.Error != null);
            Assert.Equal("ML_OfflineFailedInstall", vm.Error);
        }
    }
}
