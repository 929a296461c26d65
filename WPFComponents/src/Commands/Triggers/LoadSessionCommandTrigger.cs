using System;
using System.Windows.Forms;
using Common.Resources;
using Logic.Services.Project;
using Logic.Sessions;
using Services.Logger;
using Services.Messages;
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace;

namespace WPFComponents.Commands.Triggers
{
    /// <summary>
    /// Asks for a session file and imports it into the active loaded project.
    /// </summary>
    class LoadSessionCommandTrigger : BaseActiveLoadedProjectCommandTrigger
    {
        public override void Execute(object parameter)
        {
            var project = ProjectService.ActiveLoadedProject;
            if (project == null)
            {
                return;
            }

            string fileName;
            using (var dialog = new OpenFileDialog { Filter = @"Physical Analyzer Session Files (*.pas)|*.pas", CheckFileExists = true })
            {
                if (dialog.ShowDialog(WorkspaceManager.MainOwner) != DialogResult.OK)
                {
                    return;
                }
                fileName = dialog.FileName;
            }

            try
            {
                // LoadSession tells the user itself when the file cannot be read and returns null.
                var session = SessionManager.LoadSession(fileName, project);
                if (session != null)
                {
                    RecoveryManager.ImportSession(project, session, fileName);
                }
            }
            catch (Exception ex)
            {
                ServiceLog.Error(ex);
                MessageService.Show(ResourceService.GetString("LoadSessionErrorCommonContent"), ResourceService.GetString("LoadSessionError"), MessageInput.Ok, MessageType.Error);
            }
        }
    }
}
