/*
 * Opens one IronPython shell window shared by all instances of this trigger through static fields.
 * If a window is already open, Execute focuses it and restores it when minimized. Otherwise it
 * opens a new window, but only when a project is loaded, and attaches a view model that is created
 * once and kept across windows. Closing the window clears the static form, so the next Execute
 * opens a fresh one.
 */
using System;
using System.Windows.Forms;
using WPFComponents.Commands.Triggers.Base;
using WPFComponents.Workspace;
using WPFComponents.Workspace.Command;
using WPFComponents.Utils.MVVM;
using Services.Logger;
using Services.Trace;

namespace WPFComponents.Commands.Triggers
{
    class IronPhytonShellCommandTrigger : BaseProjectCountCommandTrigger
    {
        #region Members

        #region Statics

        /// <summary>
        /// Starts true, and is false while a window opened by Execute is showing.
        /// </summary>
        private static bool _closed = true;

        private static bool _hardCheck = false;

        private static PythonShellViewModel _pythonShellViewModel;

        private static IronPythonShellWrapperForm _form;

        #endregion // Statics

        #endregion // Members

        #region Constructor

        public IronPhytonShellCommandTrigger()
        {
            FeatureName = "PythonMenu";
            CanReaderRun = false;
        }

        #endregion // Constructor

        #region BaseCommandTrigger Overrides

        public override void Execute(object parameter)
        {
            if (!_closed)
            {
                _form.Focus();
                if (_form.WindowState == FormWindowState.Minimized)
                {
                    _form.WindowState = FormWindowState.Normal;
                }
                return;
            }

            if (Logic.Services.Project.ProjectService.ProjectsCount == 0)
            {
                TraceService.Trace(TraceLevel.Warning, "Can't open python shell as no projects are loaded");
                return;
            }

            _form = new IronPythonShellWrapperForm();
            _form.Closed += FormClosed;
            _form.Show();
            _closed = false;
            if (_pythonShellViewModel == null)
            {
                _pythonShellViewModel = new PythonShellViewModel();
            }
            _form.PythonShellViewModel = _pythonShellViewModel;
            // Assigning the property its own value runs its setter again with the current project,
            // after the view model has been attached to the form.
            _pythonShellViewModel.SelectedProject = _pythonShellViewModel.SelectedProject;
        }

        public override bool CanExecute(object parameter)
        {
            bool result = base.CanExecute(parameter);
            // When _hardCheck is set, the base result, including the project-count check, is
            // ignored.
            if (_hardCheck)
                return true;
            return result;
        }

        private void FormClosed(object sender, EventArgs e)
        {
            _form.Closed -= FormClosed;
            _form = null;
            _closed = true;
        }

        #endregion
    }
}
