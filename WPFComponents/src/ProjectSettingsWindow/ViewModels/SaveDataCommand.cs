/*
 * Wraps the settings window's Save as a WPF command that is enabled while the selected page is
 * dirty. CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so WPF re-queries
 * CanExecute on its own requery triggers.
 */
using System;
using System.Windows.Input;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ProjectSettingsWindow.ViewModels
{
    public class SaveDataCommand : ICommand
    {
        private ProjectSettingsWindowViewModel _viewModel;

        public SaveDataCommand(ProjectSettingsWindowViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        public void Execute(object parameter)
        {
            _viewModel.Save();
        }

        public bool CanExecute(object parameter)
        {
            return _viewModel.SelectedItem.IsDirty;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
