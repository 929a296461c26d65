/*
 * Command whose Run clears the recent files list through RecentFilesService; it keeps no state of
 * its own.
 */
using Presentation.Core;
using Logic.Services.RecentFiles;

namespace Presentation.Workspace.Command
{
    public class ClearRecentFilesCommand : ICommand
    {
        #region ICommand Members

        /// <summary>
        /// Initializes the command
        /// </summary>
        public void Run()
        {
            RecentFilesService.ClearRecentFiles();
        }

        #endregion
    }
}
