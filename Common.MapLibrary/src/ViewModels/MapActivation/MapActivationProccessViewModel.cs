/*
 * Runs map activation for a given id in the background and reports the outcome through Message and
 * State. Changing State is what drives the work: each move into Runing, from the constructor or
 * from RetryCommand, starts Activate on a long-running task. That task ends by setting State to
 * Success or Error. Close only sets DialogResult.
 */
namespace Common.MapLibrary.ViewModels.MapActivation
{
    using Common.MapLibrary.Services;

    using LorroTix;

    using Microsoft.Practices.Prism.Commands;

    using System;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    public class MapActivationProccessViewModel : NotifyPropertyChangedBase
    {
        #region [  Ctors  ]
        public MapActivationProccessViewModel(string id)
        {
            // A blank or whitespace-only id is also rejected with ArgumentNullException, before
            // any command is built or any activation starts.
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentNullException("id");
            }

            CloseCommand = new DelegateCommand(CloseCommandExecute);
            RetryCommand = new DelegateCommand(RetryCommandExecute, RetryCommandCanExecute);

            _id = id;
            
            // This line sets the first state and also, through the State setter and StateChanged,
            // starts the first activation attempt.
            State = MapActivationStates.Runing;
            _canRetry = true;
        }
        #endregion

        #region [  Fields  ]
        private bool? _result;
        private string _message;
        private MapActivationStates _state;
        private readonly string _id;
        private bool _canRetry;
        #endregion

        #region [  Properties  ]
        #region [  Public  ]
        public bool? DialogResult
        {
            get { return _result; }
            set
            {
                if (_result != value)
                {
                    _result = value;
                    RaisePropertyChanged("DialogResult");
                }
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    RaisePropertyChanged("Message");
                }
            }
        }

        public MapActivationStates State
        {
            get { return _state; }
            set
            {
                // StateChanged runs only on a real change, so setting Runing while the state is
                // already Runing does not start a second task.
                if (_state != value)
                {
                    _state = value;
                    RaisePropertyChanged("State");
                    StateChanged();
                }
            }
        }
        #endregion
        #endregion

        #region [  Commands  ]
        #region [  Public  ]
        public ICommand CloseCommand { get; set; }

        public ICommand RetryCommand { get; set; }
        #endregion

        #region [  Private  ]
        private bool RetryCommandCanExecute()
        {
            return _canRetry;
        }

        private void RetryCommandExecute()
        {
            LogService.Info("User clicked 'Retry'");

            // The old error text is cleared first; the move from Error back to Runing then starts
            // a new activation task.
            Message = string.Empty;
            State = MapActivationStates.Runing;
        }

        private void CloseCommandExecute()
        {
            LogService.Info("User clicked 'Close'");

            DialogResult = true;
        }
        #endregion
        #endregion

        #region [  Methods  ]
        #region [  Private ]
        private void Activate()
        {
            try
            {
                // An already-activated state is reported as an error and turns off retry, because
                // a repeat attempt would hit the same check.
                if (MapActivationService.IsActivated.HasValue && MapActivationService.IsActivated.Value)
                {
                    // In each branch Message is set before State, so the text is already in place
                    // when the state change is raised.
                    Message = Common.Resources.ResourceService.GetString("ML_BingMapsAlreadyActivated");
                    State = MapActivationStates.Error;
                    _canRetry = false;
                }
                else
                {
                    LogService.Info("User is activating 'Bing Maps', Id: {0}", _id);
                    MapActivationService.Activate(_id);
                    LogService.Info("User is activated 'Bing Maps', Id: {0}", _id);

                    Message = Common.Resources.ResourceService.GetString("ML_MapActivationSuccess_D");
                    State = MapActivationStates.Success;
                }
            }
            catch (Exception ex)
            {
                // Any failure from the activation call is logged and shown as a generic failure.
                // _canRetry keeps its value, so retry stays available.
                LogService.Error(ex);

                Message = Common.Resources.ResourceService.GetString("ML_MapActivationFailed");
                State = MapActivationStates.Error;
            }
        }

        private void StateChanged()
        {
            switch (State)
            {
                case MapActivationStates.Runing:
                    Task.Factory.StartNew(Activate, TaskCreationOptions.LongRunning);
                    break;

                case MapActivationStates.Idle:
                case MapActivationStates.Error:
                case MapActivationStates.Success:
                    break;

                // Values other than the four listed states make the State setter throw
                // ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        #endregion
        #endregion
    }
}
