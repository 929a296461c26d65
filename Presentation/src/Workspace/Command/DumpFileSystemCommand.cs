/*
 * Dumps the active project's file system by delegating all the work to FileSystemDumpService.
 */
using Presentation.Core;
using Presentation.Services.FileSystemDump;

namespace Presentation.Workspace.Command
{
    // Creates FileSystem dump.
    internal class DumpFileSystemCommand : ICommand
    {
        #region Methods

        public virtual void Run()
        {
            FileSystemDumpService.DumpActiveProject();
        }

        #endregion
    }
}
