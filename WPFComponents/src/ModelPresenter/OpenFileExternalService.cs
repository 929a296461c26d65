/*
 * Opens a file node's data in the program the operating system associates with it. The data is
 * first written to a temporary file keyed by name and id. If no file exists afterwards, a
 * localized error message is shown and nothing is started. Otherwise the file is started through
 * the shell. OpenCommand is enabled only for a node that has data.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using Common.Resources;
using Data.Files;
using Logic.Services.FileSave;
using WPFComponents.Utils.MVVM;
using global::Services.Messages;

namespace WPFComponents.ModelPresenter
{
    public static class OpenFileExternalService
    {
        public static ICommand OpenCommand
        {
            get
            {
                // Each read of this property creates a new command instance.
                return new ActionCommand<Node>(Open, CanExecuteOpenCommand);
            }
        }

        private static bool CanExecuteOpenCommand(Node node)
        {
            return node != null && node.Data != null;
        }

        public static void Open(Node node)
        {
            if (node != null && node.Data != null)
                Open(node.Name, node.Data.Unique, node.Data);
        }

        public static void Open(string fileName, System.Guid id, Stream stream)
        {
            string file = FileSaveService.EnsureDataInTempFile(fileName, id, stream, "ExternalOpen");
            if (!File.Exists(file))
            {
                MessageService.Show(ResourceService.GetString("CoreConfigurationConfigurationServiceErrorSpecifiedFileExist"), ResourceService.GetString("GlobalError"), MessageInput.OK, MessageType.Error);
                return;
            }

            // UseShellExecute lets the shell choose the program by file association. ErrorDialog
            // shows the system error dialog if the file cannot be started.
            var processInfo = new ProcessStartInfo(file) { ErrorDialog = true, UseShellExecute = true };
            Process.Start(processInfo);
        }
    }
}
