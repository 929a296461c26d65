/*
 * Opens one IronPython shell window, or brings it back if it is already open. The fields are
 * static, so every instance of the command shares the window, the open flag and the view model;
 * FormClosed resets them so the next Run builds a fresh form.
 */
using System;
using Logic.Services.Project;
using WPFComponents.Core;
using WPFComponents.Utils.MVVM;
using Services.Trace;

namespace WPFComponents.Workspace.Command
{
    internal class ViewIronPythonShellCommand : ICommand
    {
        private static bool _closed = true;
        private static PythonShellViewModel _pythonShellViewModel;
        private static IronPythonShellWrapperForm _form;

        public void Run()
        {
            if (!_closed)
            {
                _form.Focus();
                if (_form.WindowState == System.Windows.Forms.FormWindowState.Minimized)
                {
                    _form.WindowState = System.Windows.Forms.FormWindowState.Normal;
                }

                return;
            }

            if (ProjectService.ProjectsCount == 0)
            {
                TraceService.Trace(TraceLevel.Warning, "Can't open python shell as no projects are loaded");
                return;
            }

            _form = new IronPythonShellWrapperForm();
            _form.Closed += FormClosed;

            _form.Show();
            _closed = false;

            // The view model is made once and handed to every later form.
            if (_pythonShellViewModel == null)
            {
                _pythonShellViewModel = new PythonShellViewModel();
            }

            // The setter hosts the shell view in the form and subscribes to the view model's
            // project-closed event.
            _form.PythonShellViewModel = _pythonShellViewModel;

            // Force a refresh
            _pythonShellViewModel.SelectedProject = _pythonShellViewModel.SelectedProject;
        }

        private void FormClosed(object sender, EventArgs e)
        {
            _form.Closed -= FormClosed;
            _form.Dispose();
            _form = null;
            _closed = true;
        }
    }
}
