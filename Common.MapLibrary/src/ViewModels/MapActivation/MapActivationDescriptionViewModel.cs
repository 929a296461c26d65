/*
 * View model for the dialog that explains map activation and offers Activate or Cancel; each
 * choice is logged and turned into a DialogResult of true or false.
 */
namespace Common.MapLibrary.ViewModels.MapActivation
{
    using Common.MapLibrary.Services;

    using LorroTix;

    using Microsoft.Practices.Prism.Commands;

    using System.Windows;
    using System.Windows.Input;

    public class MapActivationDescriptionViewModel : NotifyPropertyChangedBase
    {
        #region [  Ctors  ]
        public MapActivationDescriptionViewModel()
        {
            CancelCommand = new DelegateCommand(CancelCommandExecute);
            ActivateCommand = new DelegateCommand(ActivateCommandExecute);

            // IsActivated is nullable, and Deactivate is called only when it holds no value; a
            // known true or false state is left as it is.
            if (!MapActivationService.IsActivated.HasValue)
            {
                MapActivationService.Deactivate();
            }
        }
        #endregion

        #region [  Properties  ]
        #region [  Public  ]
        private bool? _dialogResult;
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                // The notice is raised only on a change, so a second click of the same button
                // raises nothing new.
                if (_dialogResult != value)
                {
                    _dialogResult = value;
                    RaisePropertyChanged("DialogResult");
                }
            }
        }

        public ICommand CancelCommand { get; set; }

        public ICommand ActivateCommand { get; set; }
        #endregion
        #endregion

        #region [  Methods  ]
        #region [  Private  ]
        private void ActivateCommandExecute()
        {
            LogService.Info("User clicked 'Activate'");
            DialogResult = true;
        }

        private void CancelCommandExecute()
        {
            LogService.Info("User clicked 'Cancel'");
            DialogResult = false;
        }
        #endregion
        #endregion
    }
}
