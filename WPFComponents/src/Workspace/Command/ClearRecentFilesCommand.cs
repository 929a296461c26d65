using Logic.Services.RecentFiles;
using WPFComponents.Core;

namespace WPFComponents.Workspace.Command
{
    /// <summary>
    /// Command to ClearRecentFiles
    /// </summary>
    public class ClearRecentFilesCommand : ICommand
    {
        #region ICommand Members

        /// <summary>
        /// Runs ClearRecentFiles command from RecentFilesService
        /// </summary>
        public void Run()
        {
            RecentFilesService.ClearRecentFiles();
        }

        #endregion
    }
}
