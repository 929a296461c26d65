using System.Collections.Generic;
using System.Linq;
using Data;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.ManualEvidenceResources
{
    /// <summary>
    /// The projects a manual evidence can be added to, and the one the user picks (the first until
    /// another is picked).
    /// </summary>
    public class AssociateEvidenceWindowViewModel : BaseViewModel
    {
        private ProjectState _selectedProject;

        public AssociateEvidenceWindowViewModel(IEnumerable<ProjectState> projects)
        {
            Projects = projects.ToList();
            _selectedProject = Projects.FirstOrDefault();
        }

        public IList<ProjectState> Projects { get; private set; }

        public ProjectState SelectedProject
        {
            get { return _selectedProject; }
            set
            {
                if (_selectedProject == value) return;
                _selectedProject = value;
                OnPropertyChanged("SelectedProject");
            }
        }
    }
}
