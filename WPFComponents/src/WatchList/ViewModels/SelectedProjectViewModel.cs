using System;
using Data;
using Zalvetor.Common.Utils.WPF.MVVM;

namespace WPFComponents.WatchList.ViewModels
{
    /// <summary>
    /// An open project in the watch list editor, with the check box that says whether the
    /// selected watch lists are to be active in it.
    /// </summary>
    public class SelectedProjectViewModel : BaseVM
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
    }
}
