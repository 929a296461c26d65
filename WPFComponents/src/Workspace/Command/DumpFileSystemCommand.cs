using WPFComponents.Core;
using WPFComponents.Services.FileSystemDump;

namespace WPFComponents.Workspace.Command
{
    /// <summary>
    /// Dumps active project to folder
    /// </summary>
    class DumpFileSystemCommand : ICommand
    {
        #region ICommand Members

        /// <summary>
        /// Dumps the active project.
        /// </summary>
        public virtual void Run()
        {
            // Everything is handled by the dump service.
            FileSystemDumpService.DumpActiveProject();
        }

        #endregion
    }
}
