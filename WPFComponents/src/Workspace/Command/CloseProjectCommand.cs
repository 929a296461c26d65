/*
 * Closes the active project after a Yes/No confirmation, then clears the status bar message. With
 * no active project Run returns at once, and when the project tree has no root node for that
 * project the user is not asked and nothing is closed.
 */
namespace WPFComponents.Workspace.Command
{
    using Zalvetor.Common.Services.Infrastructure;
    using Common.Resources;
    using Infrastructure.Interfaces.Tree;
    using Logic.Services.Project;
    using global::Services.Messages;
    using Services.ProjectTree;
    using Services.StatusBar;

    /// <summary>
    /// A command that closes the open project.
    /// </summary>
    public class CloseProjectCommand : Core.ICommand
    {
        #region ICommand Members

        /// <summary>
        /// Runs this instance.
        /// </summary>
        public void Run()
        {
            if (ProjectService.ActiveProject == null)
                return;
            var rootNode = ServiceManager.Get<ProjectTreeService>().GetRootNode(ProjectService.ActiveProject.Guid);
            // The prompt defaults to No, so only an explicit Yes closes the project; the root-node
            // check comes first, so the message box is never shown for a project missing from the
            // tree.
            if (rootNode != null && MessageService.Show(ResourceService.GetString("ClientWorkspaceCommandCloseProject"), ResourceService.GetString("ClientWorkspaceCommandCloseProjectTitle"), MessageInput.YesNo, MessageType.Question, MessageInput.No) == MessageResponse.Yes)
            {
                ProjectService.CloseProject(ProjectService.ActiveProject.Guid);
                // Clearing the status bar only follows a confirmed close.
                StatusBarService.SetMessage(string.Empty);
            }
        }

        #endregion
    }
}
