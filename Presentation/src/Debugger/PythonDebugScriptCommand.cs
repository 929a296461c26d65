/*
 * Lets the user pick a Python script and run it under a debugger window for the active project.
 * Without an active project, the command shows a message and stops. The script runs on a
 * thread-pool thread while the debugger window is shown modally. Both share one view model as the
 * window's data context.
 */
using System;
using System.Windows.Forms;
using Common.Resources;
using Data;
using Logic.Services.Project;
using Presentation.Debugger;
using Presentation.Core;
using Services.Logger;
using Services.Trace;

namespace Presentation.Debugger
{
    public class PythonDebugScriptCommand : ICommand
    {
        public void Run()
        {
            ProjectState project = ProjectService.ActiveProject;
            if (project == null)
            {
                MessageBox.Show(ResourceService.GetString("PresentationDebuggerPythonDebugScriptCommandNoProjectSelected"));
                return;
            }

            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                CheckPathExists = true,
                Title = ResourceService.GetString("PresentationDebuggerPythonDebugScriptCommandScriptLocation"),
                Filter = "Python files (*.py)|*.py|All files (*.*)|*.*"
            };

            // Cancelling the file dialog ends the command with no further effect.
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;

            try
            {
                PythonDebuggerViewModel pdvm = new PythonDebuggerViewModel(openFileDialog.FileName, project);
                PythonDebuggerWindow debuggerWindow = new PythonDebuggerWindow {DataContext = pdvm};
                // Queued before the modal ShowDialog, because that call blocks this thread until
                // the window closes.
                System.Threading.ThreadPool.QueueUserWorkItem(pdvm.RunScript);
                debuggerWindow.ShowDialog();
            }
            catch (Exception e)
            {
                TraceService.Trace(TraceLevel.Fatal, string.Format("Failed to run script '{0}' ({1})",
                    openFileDialog.FileName,e.Message));
                ServiceLog.Error(e);
            }
        }
    }
}
