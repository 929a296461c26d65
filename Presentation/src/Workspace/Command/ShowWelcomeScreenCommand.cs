namespace Presentation.Workspace.Command
{
    /// <summary>
    /// Welcome screen command class.
    /// </summary>
    public class ShowWelcomeScreenCommand : Core.ICommand
    {
        /// <summary>
        /// Run the command.
        /// </summary>
        public void Run()
        {
            // The welcome screen is made visible before it is selected, since the dock service
            // selects it within the document tab pane.
            WorkspaceManager.DefaultWorkItem.WelcomeScreen.IsVisible = true;
            Presentation.Services.Layout.DockService.Select(WorkspaceManager.DefaultWorkItem.DocumentTabGroupPane, WorkspaceManager.DefaultWorkItem.WelcomeScreen);
        }
    }
}
