/*
 * Opens a recent file through the base file command, or warns and drops it from the recent list if
 * the file no longer exists.
 */
using Common.Resources;
using Logic.Services.RecentFiles;
using System;
using System.Windows.Forms;
using LFile = Utils.LongPaths.LongFile;

namespace WPFComponents.Workspace.Command
{
    public class OpenRecentFileCommand : OpenFileCommand
    {
        public OpenRecentFileCommand(String file, Guid loaderGuid) : base(file, loaderGuid)
        {
        }

        public override void Run()
        {
            if (LFile.Exists(_file))           
            {
                base.Run();
            }
            else
            {
                MessageBox.Show(ResourceService.GetString("PresentationWorkspaceCommandOpenRecentFileCommandFileNotExist", _file), ResourceService.GetString("ClientWelcomeScreenRecentFiles"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Removing the entry keeps a missing file from being offered again.
                RecentFilesService.RemoveRecentFile(_file);
            }
        }
    }
}
