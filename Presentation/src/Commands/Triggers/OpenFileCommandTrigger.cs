/*
 * Lets the user pick a session file (*.pas), starting in the folder of the active project's file,
 * then loads that session against the active project and imports it. After a successful import the
 * project is dropped from the dirty projects; cancelling the dialog or a failed load changes
 * nothing.
 */
using System.IO;
using System.Windows;
using Logic.Services.Project;
using Logic.Sessions;
using Microsoft.Win32;
using Presentation.Workspace;

namespace Presentation.Commands.Triggers
{
    /// <summary>
    /// Represent the OpenFile command functionality.
    /// </summary>
    internal class OpenFileCommandTrigger : Base.BaseFileLoadCommandTrigger
    {
        #region IFileLoadCommand implementation

        /// <summary>
        /// Open dialog windwors for open file browser.
        /// </summary>
        /// <param name="parameter">Untyped parameter.</param>
        public override void Execute(object parameter)
        {
            // ActiveProject must be non-null here, because its FilePath is read before the dialog
            // opens.
            string initialDirectory = Path.GetDirectoryName(ProjectService.ActiveProject.FilePath);
            var openFileDialog = new OpenFileDialog
                                     {
                                         Filter = "Physical Analyzer Session Files (*.pas)|*.pas",
                                         InitialDirectory = initialDirectory
                                     };

            // ShowDialog returns a nullable bool, and the session is only loaded when the user
            // confirms the dialog.
            if (openFileDialog.ShowDialog().Value)
            {
                string sessionName = openFileDialog.FileName;
                Session session = SessionManager.LoadSession(sessionName, ProjectService.ActiveProject);
                // A null session means loading failed, so the method returns before anything is
                // imported.
                if (session == null)
                {
                    return;
                }
                RecoveryManager.ImportSession(ProjectService.ActiveProject, session);
                // This runs after the import so that the newly imported state is not flagged as
                // unsaved.
                SessionService.RemoveDirtyProject(ProjectService.ActiveProject);
            }
        }

        #endregion
    }
}
