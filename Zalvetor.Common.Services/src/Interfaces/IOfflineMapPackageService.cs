using System;
using System.Threading;
using System.Threading.Tasks;

namespace Zalvetor.Common.Services.Interfaces
{
    /// <summary>
    /// The offline map package: whether it is used and installed, where it is served from, and
    /// installing a package into a folder.
    /// </summary>
    public interface IOfflineMapPackageService
    {
        bool UseOfflineMaps { get; }
        bool IsDBInstalled { get; }
        string HostName { get; }
        int Port { get; }

        /// <summary>
        /// The folder the package is installed in; empty when none was chosen.
        /// </summary>
        string Path { get; }

        Task InstallAsync(string file, string destination, CancellationToken cancellationToken, IProgress<double> progress);
    }
}
