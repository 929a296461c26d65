/*
 * Closes a project after the user confirms in a Yes/No question. The project is the active one
 * unless a Guid is passed as the command parameter. The status bar message is cleared afterwards.
 * Nothing happens when there is no active project, even if a Guid is supplied.
 */
using System;
using System.Windows;
using Common.Resources;
using Logic.Services.Project;
using WPFComponents.Workspace.Command;
using WPFComponents.Services.StatusBar;
using Services.Messages;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Represent the CloseProject command functionality.
    /// </summary>
    internal class CloseProjectCommandTrigger : Base.BaseProjectCountCommandTrigger
    {
        #region ITriggerableCommand implementation

        /// <summary>
        /// Executing close project command.
        /// </summary>
        /// <param name="parameter">Untyped parameter.</param>
        public override void Execute(object parameter)
        {
            if (ProjectService.ActiveProject != null)
            {
                Guid guid = ProjectService.ActiveProject.Guid;
                // A Guid parameter overrides the default, so a caller can close a loaded project
                // other than the active one.
                if (parameter != null && parameter is Guid)
                {
                    guid = (Guid)parameter;
                }
                // No is the default answer, so dismissing the question keeps the project open.
                var message = MessageService.Show(
                        ResourceService.GetString("ClientWorkspaceCommandCloseProject"),
                        ResourceService.GetString("ClientWorkspaceCommandCloseProjectTitle"),
                        MessageInput.Yes | MessageInput.No, MessageType.Question, MessageInput.No);
                if (message == MessageResponse.Yes)
                {
                    ProjectService.CloseProject(guid);
                    // The status bar is only cleared when the close actually happened.
                    StatusBarService.SetMessage(string.Empty);
                }
            }
        }
     
        #endregion
    }
}
