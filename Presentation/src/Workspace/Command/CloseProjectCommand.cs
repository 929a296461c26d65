/*
 * Closes the active project after a yes/no confirmation and then clears the status bar. It returns
 * silently when there is no active project or no root tree node for it.
 */
using System;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Infrastructure.Interfaces;
using Infrastructure.Interfaces.Tree;
using Logic.Services.Project;
using Presentation.Core;
using Presentation.Services.ProjectTree;
using Presentation.Services.StatusBar;
using Services.Messages;

namespace Presentation.Workspace.Command
{
    public class CloseProjectCommand : ICommand
    {
        public void Run()
        {
            if (ProjectService.ActiveProject == null)
            {
                return;
            }

            var treeNode = ServiceManager.Get<ProjectTreeService>().GetRootNode(ProjectService.ActiveProject.Guid);
            if (treeNode == null)
            {
                return;
            }

            // The dialog defaults to No, so only an explicit Yes closes the project.
            var result = MessageService.Show(ResourceService.GetString("ClientWorkspaceCommandCloseProject"), ResourceService.GetString("ClientWorkspaceCommandCloseProjectTitle"), MessageInput.YesNo, MessageType.Question, MessageInput.No);
            if (result == MessageResponse.Yes)
            {
                ProjectService.CloseProject(ProjectService.ActiveProject.Guid);
                // Cleared only after the project is closed; answering No leaves the status bar
                // untouched.
                StatusBarService.SetMessage(string.Empty);
            }
        }
    }
}
