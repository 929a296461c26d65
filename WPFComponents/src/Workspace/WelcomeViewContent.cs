/*
 * Hosts the welcome screen under a localized title and turns requests from its view model into
 * commands. A settings request runs ShowSettingsCommand. A file-open request runs OpenCommand when
 * no path is given, or OpenRecentFileCommand with the path and loader id otherwise.
 */
namespace WPFComponents.Workspace
{
    using System;
    using Command;
    using Common.Resources;
    using Core;
    using WelcomeScreen;

    /// <summary>
    /// Represents the welcome view content class.
    /// </summary>
    public class WelcomeViewContent : AbstractViewContent<IController>
    {
        /// <summary>
        /// Initializes new instance of the <see cref="WelcomeViewContent"/> class.
        /// </summary>
        public WelcomeViewContent()
        {
            Title = ResourceService.GetString("ClientWorkspaceWelcomeViewContentWelcome"); 
            var userControl = new WelcomeScreen();
            // Both handlers are attached to the view model of the control this content creates, so
            // they stay tied to that control for its whole life.
            userControl.ViewModel.FileOpenRequested += ViewModelOnFileOpenRequested;
            userControl.ViewModel.SettingsOpenRequested += ViewModelOnSettingsOpenRequested;

            Content = userControl;
        }

        private void ViewModelOnSettingsOpenRequested(object sender, EventArgs eventArgs)
        {
            var showSettings = new ShowSettingsCommand();
            showSettings.Run();
        }

        private void ViewModelOnFileOpenRequested(string path, Guid loaderGuid)
        {
            // A null or empty path selects the plain OpenCommand, and in that case loaderGuid is
            // not used.
            if (string.IsNullOrEmpty(path))
            {
                var openCommand = new OpenCommand();
                openCommand.Run();
            }
            else
            {
                // A recent entry carries its path together with the id of the loader to open it
                // with, and both go to the command.
                var openCommand = new OpenRecentFileCommand(path, loaderGuid);
                openCommand.Run();
            }
        }
    }
}
