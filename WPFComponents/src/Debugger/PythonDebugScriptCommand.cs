/*
 * Lets the user pick a Python script and run it in a debugger window for the active project. With
 * no active project it shows a localized message and stops, and cancelling the file dialog also
 * stops. Otherwise it builds the debugger view model and binds a modal window to it. It then
 * starts the script, waits for the window to close and releases the view model.
 */
using System;
using System.Windows;
using WPFComponents.Core;
using Common.Resources;
using System.Windows.Forms;
using Services.Trace;
using Services.Logger;
using Logic.Services.Project;
using System.Threading;

namespace WPFComponents.Debugger
{
    public class PythonDebugScriptCommand : ICommand
    {
        public void Run()
        {
            var projectState = ProjectService.ActiveProject;

            if (projectState == null)
            {
                System.Windows.Forms.MessageBox.Show(ResourceService.GetString("PresentationDebuggerPythonDebugScriptCommandNoProjectSelected"));
                return;
            }

            OpenFileDialog ofd = new OpenFileDialog
            {
                CheckPathExists = true,
                Title = ResourceService.GetString("PresentationDebuggerPythonDebugScriptCommandScriptLocation"),
                Filter = @"Python files (*.py)|*.py|All files (*.*)|*.*"
            };

            // Give the user a chance to back out
            if (ofd.ShowDialog() != DialogResult.OK)
                return;

            // Any exception thrown here is written twice, as a trace line with the file name and
            // as a full error entry, and then swallowed. That covers building the view model or
            // window, the modal window itself, and Release.
            try
            {
                var debugger = new PythonDebuggerViewModel(ofd.FileName, projectState);
                var win = new PythonDebuggerWindow { DataContext = debugger };

                // The script starts on a pool thread before the window opens; ShowDialog then
                // blocks this thread until the window closes, which releases a paused script.
                ThreadPool.QueueUserWorkItem(debugger.RunScript);
                win.ShowDialog();
                debugger.Release();
            }
            catch (Exception ex)
            {
                TraceService.Trace(TraceLevel.Error, String.Format("Failed to run script '{0}' ({1})", ofd.FileName, ex.Message));
                ServiceLog.Error(ex);
            }
        }
    }
}
