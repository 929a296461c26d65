/*
 * Adapts the settings window view model's cancel handling to the WPF ICommand interface: each
 * execution forwards to OnCancel, and CanExecute always returns true, so the command is always
 * enabled.
 */
using System;
using System.Windows.Input;

namespace WPFComponents.ProjectSettingsWindow.ViewModels
{
    public class CloseCommand : ICommand
    {
        private ProjectSettingsWindowViewModel _viewModel;

        public CloseCommand(ProjectSettingsWindowViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public void Execute(object parameter)
        {
            _viewModel.OnCancel();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;
    }
}
