using System;
using System.ComponentModel;
using Data;

namespace WPFComponents.WatchList.ViewModels
{
    /// <summary>
    /// An open project in the watch list editor, with the check box that says whether the
    /// selected watch lists are to be active in it.
    /// </summary>
    public class SelectedProjectViewModel : INotifyPropertyChanged
    {
        private bool _isSelected;

        public SelectedProjectViewModel(ProjectState project)
        {
            Project = project;
        }

        public ProjectState Project { get; private set; }

        public Guid Guid
        {
            get { return Project.Guid; }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
