using System.Windows.Input;
using Zalvetor.Common.Utils.WPF.MVVM;

namespace Common.TimelineLibrary.Controls
{
    /// <summary>
    /// An entry of the timeline's type menu: the kind of event it stands for, whether events of
    /// that kind are shown, and the command the entry runs (with itself as the parameter).
    /// </summary>
    public class MenuModelTypeFilter : BaseVM
    {
        private bool _isActive;

        public string Description { get; set; }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive != value)
                {
                    _isActive = value;
                    OnPropertyChanged("IsActive");
                }
            }
        }

        public ICommand MenuCommand { get; set; }
    }
}
