/*
 * Starts a companion downloader executable from the application's run folder, passing the current
 * UI culture name as its argument, and shows a warning instead when the file is missing.
 */
using Common.Resources;
using Infrastructure;
using WPFComponents.Core;
using Services.UILocalization;
using Services.Application;
using Services.Messages;
using System.Diagnostics;
using System.IO;

namespace WPFComponents.Workspace.Command
{
    /// <summary>
    /// This command opens UFED Downloader
    /// </summary>
    public class UFEDDownloaderCommand : ICommand
    {
        private const string UFED_DOWNLOADER_PROGRAM = "UFEDDownloader.exe";

        /// <summary>
        /// Runs this command
        /// </summary>
        public void Run()
        {
            string programPath = Path.Combine(ApplicationService.RunPath, UFED_DOWNLOADER_PROGRAM);
            if (!File.Exists(programPath))
            {
                MessageService.Show(ResourceService.GetString("ClientWorkspaceCommandErrorUFEDDownloader"), ResourceService.GetString("GlobalError"), MessageInput.Ok, MessageType.Warning);
                return;
            }

            // A culture name such as en-US becomes the whole command line; the process starts
            // without this command waiting for it to finish.
            string localLanguage = UILocalizationService.CurrentCultureInfo.Name;
            Process.Start(programPath, localLanguage);
        }
    }
}
