/*
 * Opens one Python shell window, a WinForms form hosting a WPF shell control. The state is static
 * and shared by every command instance, so running it again while the window is open only focuses
 * the window and restores it if minimized. The view model is created once and reused by every
 * later window. A new window opens only when at least one project is loaded.
 */
using System;
using System.Windows.Forms;
using Common.Resources;
using Logic.Services.Project;
using Services.Trace;
using WPFComponents.PythonShell;
using WPFComponents.Utils.MVVM;


namespace Presentation.Workspace.Command
{
    class ViewIronPythonShellCommand : Core.ICommand
    {
        static PythonShellViewModel _pythonShellViewModel;
        static IronPythonShellWrapperForm _form;
        /// <summary>
        /// True until a window is shown; FormClosed sets it back so the next Run builds a new form.
        /// </summary>
        static bool _closed = true;
        public void Run()
        {
            if (!_closed)
            {
                _form.Focus();
                if (_form.WindowState == FormWindowState.Minimized)
                    _form.WindowState = FormWindowState.Normal;
                return;
            }
            // With no projects, only a warning is traced and no window opens.
            if (ProjectService.ProjectsCount == 0)
            {
                TraceService.Trace(TraceLevel.Warning, "Can't open python shell as no projects are loaded");
                return;
            }
            _form = new IronPythonShellWrapperForm();
            // FormClosed clears the static form and flag, letting a later Run open a new window.
            _form.Closed += FormClosed;
            ((Form)_form).Show();
            _closed = false;
            if (_pythonShellViewModel == null)
                _pythonShellViewModel = new PythonShellViewModel();

            _form.PythonShellViewModel = _pythonShellViewModel;
            _pythonShellViewModel.SelectedProject = _pythonShellViewModel.SelectedProject;
        }

        private void FormClosed(object sender, EventArgs e)
        {
            _form.Closed -= FormClosed;
            _form = null;
            _closed = true;
        }
    }

    class IronPythonShellWrapperForm : Components.AutoStrings.AutoStringsForm
    {
        /// <summary>
        /// Python shell view model
        /// </summary>
        public PythonShellViewModel PythonShellViewModel
        {
            set
            {
                // A project-closed notification with true closes this form.
                value.OnProjectClosed += OnProjectClosed;

                var shell = new Shell(value);
                // Wrap the WPF userControl in a winforms ElementHost
                var host = new System.Windows.Forms.Integration.ElementHost
                {
                    Child = shell,
                    Dock = DockStyle.Fill
                };

                value.Dispatcher = shell.Dispatcher;
                Controls.Add(host);
                // Replaces the loading title set by the constructor once the shell is attached.
                Text = ResourceService.GetString("GlobalPythonShell");
            }
        }

        private void OnProjectClosed(bool close)
        {
            if (close)
                Close();
        }

        public IronPythonShellWrapperForm()
        {
            Width = 800;
            Height = 600;
            Text = ResourceService.GetString("PresentationWorkspaceIronPythonLoadingShell");
            Icon = Properties.Resources.Cellphone;
        }

        protected override void OnActivated(EventArgs e)
        {
            Focus();
            base.OnActivated(e);
        }
    }
}
