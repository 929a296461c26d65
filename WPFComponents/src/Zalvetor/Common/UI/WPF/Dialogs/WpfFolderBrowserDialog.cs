using System.Windows.Forms;
using WPFComponents.Workspace;

namespace Zalvetor.Common.UI.WPF.Dialogs
{
    /// <summary>
    /// A folder browser with the WPF dialog pattern: ShowDialog returns true when a folder was
    /// chosen, which SelectedPath then holds. It is owned by the main window when there is one.
    /// </summary>
    public class WpfFolderBrowserDialog
    {
        public WpfFolderBrowserDialog()
        {
            ShowNewFolderButton = true;
        }

        public string Description { get; set; }

        public string SelectedPath { get; set; }

        public bool ShowNewFolderButton { get; set; }

        public bool? ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog
                                {
                                    Description = Description ?? string.Empty,
                                    SelectedPath = SelectedPath ?? string.Empty,
                                    ShowNewFolderButton = ShowNewFolderButton
                                })
            {
                var owner = WorkspaceManager.MainWindow != null ? WorkspaceManager.MainWindowWin32 : null;
                var result = owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
                if (result != DialogResult.OK)
                {
                    return false;
                }
                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
