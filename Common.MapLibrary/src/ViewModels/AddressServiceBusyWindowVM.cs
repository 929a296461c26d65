/*
 * View model for a busy window that reports its outcome only through DialogResult: Close sets it
 * to true from code, and CancelCommand sets it to false from the view.
 */
namespace Common.MapLibrary.ViewModels
{
    using LorroTix;

    using Microsoft.Practices.Prism.Commands;

    public class AddressServiceBusyWindowVM : NotifyPropertyChangedBase
    {
        #region [  Ctors  ]
        public AddressServiceBusyWindowVM()
        {
            CancelCommand = new DelegateCommand(CancelCommandExecute);
        }
        #endregion

        #region [  Commands  ]
        public System.Windows.Input.ICommand CancelCommand { get; private set; }
        #endregion

        #region [  Properties  ]
        private bool? _dialogResult;
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                // The change notice is raised only when the value actually changes, so calling
                // Close twice raises one DialogResult change, not two.
                if (_dialogResult != value)
                {
                    _dialogResult = value;
                    RaisePropertyChanged("DialogResult");
                }
            }
        }
        #endregion

        #region [  Methods  ]
        #region [  Public  ]
        public void Close()
        {
            DialogResult = true;
        }
        #endregion

        #region [  Private  ]
        private void CancelCommandExecute()
        {
            DialogResult = false;
        }
        #endregion
        #endregion
    }
}
