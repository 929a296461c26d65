using System.Windows;
using Common.Resources;
using Data;
using WPFComponents.Core;
using WPFComponents.ProjectSettingsWindow.ViewModels;
using WPFComponents.ProjectSettingsWindow.Views;

namespace WPFComponents.Workspace.Command
{
    /// <summary>
    /// Opens the settings pages of one project as a modal dialog. The view's OK and Cancel
    /// commands close the window that hosts it.
    /// </summary>
    public class ShowProjectSettingsCommand : ICommand
    {
        private readonly ProjectState _projectState;

        public ShowProjectSettingsCommand(ProjectState projectState)
        {
            _projectState = projectState;
        }

        public void Run()
        {
            if (_projectState == null)
            {
                return;
            }

            var window = new Window
                         {
                             Title = ResourceService.GetString("WPFComponentsExtractionDataExtractionDataControlProjectSettings"),
                             SizeToContent = SizeToContent.WidthAndHeight,
                             ResizeMode = ResizeMode.NoResize,
                             WindowStartupLocation = WindowStartupLocation.CenterOwner,
                             ShowInTaskbar = false,
                             Content = new ProjectSettingsWindowView { DataContext = new ProjectSettingsWindowViewModel(_projectState) }
                         };
            WorkspaceManager.SetMainFormAsOwner(window);
            window.ShowDialog();
        }
    }
}
