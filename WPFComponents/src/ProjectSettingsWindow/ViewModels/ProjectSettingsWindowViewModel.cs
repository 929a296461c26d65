/*
 * Hosts the project settings pages, a general page and a case information page, and tracks which
 * one is selected. OK saves every dirty page and then closes the hosting window, which it finds
 * from the UserControl passed as the command parameter. Cancel closes that window without saving.
 * OK is enabled only while at least one page is dirty and every page is valid. Save persists just
 * the selected page.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Data;
using WPFComponents.ProjectSettingsWindow.ViewModels;
using WPFComponents.Utils;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ProjectSettingsWindow.ViewModels
{
    public class ProjectSettingsWindowViewModel : INotifyPropertyChanged
    {
        private ProjectState _projectState;
        private ICommand _okCommand;
        private ICommand _cancelCommand;
        private IProjectSettingsViewModel _selectedItem;

        #region ICommands
        public ICommand OkCommand
        {
            get
            {
                // Each command is created once on first access and then reused.
                if (_okCommand == null)
                {
                    _okCommand = new ActionCommand<object>(OkCommandExecute, OkCanCommandExecute);
                }
                return _okCommand;
            }
        }

        /// <summary>
        /// Dirty pages are saved in list order. The method then reuses the cancel logic to close
        /// the window. A parameter that is not a UserControl still saves the pages but leaves the
        /// window open.
        /// </summary>
        private void OkCommandExecute(object parameter)
        {
            foreach(var itemVm in ViewModels)
            {
                if (itemVm.IsDirty)
                {
                    itemVm.SavePage();
                }
            }
            if (parameter == null) { return; }
            UserControl uc = parameter as UserControl;
            if (uc == null) { return; }
            CancelCommandExecute(uc);
        }

        private bool OkCanCommandExecute(object parameter)
        {
            // Example: a dirty general page, a clean case page and both valid gives true. With no
            // dirty page it gives false even when all pages are valid.
            return ViewModels.Count(v => v.IsDirty) > 0 && ViewModels.All(v => v.IsValid);
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new ActionCommand<object>(CancelCommandExecute, CancelCanCommandExecute);
                }
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Looks up the Window that encloses the control and closes it. A null parameter, a
        /// non-UserControl parameter or no enclosing Window each make the method do nothing.
        /// </summary>
        private void CancelCommandExecute(object parameter)
        {
            if (parameter == null) { return; }
            UserControl uc = parameter as UserControl;
            if (uc == null) { return; }
            Window otherForm = uc.FindAncestor<Window>();
            if (otherForm == null)
            {
                return;
            }
            otherForm.Close();
        }

        private bool CancelCanCommandExecute(object parameter)
        {
            return true;
        }
        #endregion

        public ProjectSettingsWindowViewModel(ProjectState projectState)
        {
            _projectState = projectState;
            ViewModels = new List<IProjectSettingsViewModel>();
            // ToList materialises the iterator once, so the same page instances are kept for the
            // window's lifetime.
            ViewModels = GetViewModels().ToList();
            // The general page comes first and is selected initially.
            SelectedItem = ViewModels.First();
        }

        public IProjectSettingsViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (value == _selectedItem)
                {
                    return;
                }
                _selectedItem = value;
                OnPropertyChanged("SelectedItem");
            }
        }
        public List<IProjectSettingsViewModel> ViewModels { get; set; }
        private IEnumerable<IProjectSettingsViewModel> GetViewModels()
        {
            yield return new GeneralSettingsViewModel(_projectState);
            yield return new CaseInformationSettingsViewModel(_projectState);
        }
        /// <summary>
        /// Unlike OK, this saves only the selected page, and it does not check IsDirty first.
        /// </summary>
        public void Save()
        {
            SelectedItem.SavePage();
        }
        public void OnCancel()
        {
        }
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion
    }
}
