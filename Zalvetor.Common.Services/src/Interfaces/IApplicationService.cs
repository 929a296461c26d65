using System;
using System.Reflection;

namespace Zalvetor.Common.Services.Interfaces
{
    /// <summary>
    /// The running application's names, version and folders.
    /// </summary>
    public interface IApplicationService
    {
        string ProductName { get; }
        string Company { get; }
        string Title { get; }
        string Copyright { get; }
        Version Version { get; }
        string RunPath { get; }
        Assembly EntryAssembly { get; }
        bool IsDesignMode { get; }
        bool Is64Bit { get; }
        string ApplicationDataPath { get; }
        string PublicApplicationDataPath { get; }
        string LicensingPath { get; }
        string ProgramFilesDir { get; }
    }
}
