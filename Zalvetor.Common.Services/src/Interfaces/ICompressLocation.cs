using System.Collections.Generic;

namespace Zalvetor.Common.Services.Interfaces
{
    /// <summary>
    /// A folder of log files to collect, the name of the folder it gets in the archive, and extra
    /// files to add beside it.
    /// </summary>
    public interface ICompressLocation
    {
        string Directory { get; }
        string ApplicationName { get; }
        IList<string> ExtraFiles { get; }

        /// <summary>
        /// When set, only the sub folders matching it are collected.
        /// </summary>
        string FolderPattern { get; }
    }
}
