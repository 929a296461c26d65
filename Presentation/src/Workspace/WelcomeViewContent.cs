/*
 * Shows the welcome screen as this view's content and turns the screen's open-file and
 * open-settings requests into commands that run at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common.Resources;
using Infrastructure.Events;
using Presentation.Tasks;
using Presentation.Tasks.Handlers;
using Presentation.Workspace.Command;
using Presentation.Core;
using WPFComponents.Extensions;
using WPFComponents.WelcomeScreen;

namespace Presentation.Workspace
{
    public class WelcomeViewContent : AbstractViewContent<IController>
    {
        public WelcomeViewContent()
        {
            Title = ResourceService.GetString("ClientWorkspaceWelcomeViewContentWelcome");
            var welcomeScreen = new WelcomeScreen();
            welcomeScreen.ViewModel.FileOpenRequested += ViewModelOnFileOpenRequested;
            welcomeScreen.ViewModel.SettingsOpenRequested += ViewModelOnSettingsOpenRequested;
            Content = welcomeScreen;
        }

        /// <summary>
        /// Runs a new settings command on each request and ignores the sender and arguments.
        /// </summary>
        private void ViewModelOnSettingsOpenRequested(object sender, EventArgs eventArgs)
        {
            new ShowSettingsCommand().Run();
        }

        private void ViewModelOnFileOpenRequested(string path, Guid loaderGuid)
        {
            // An empty or null path falls back to the plain open command. Any other path reopens
            // that file with the loader Guid the screen passed along.
            if(string.IsNullOrEmpty(path))
            {
                new OpenCommand().Run();
                return;
            }
            new OpenRecentFileCommand(path, loaderGuid).Run();
        }
    }
}
