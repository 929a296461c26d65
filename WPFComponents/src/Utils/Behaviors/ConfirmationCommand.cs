/*
 * Command decorator that asks for confirmation before it delegates to an inner command. Execute
 * builds the prompt from the parameter through the supplied function and runs the inner command
 * only on Yes. CanExecute and CanExecuteChanged pass straight through to the inner command.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace WPFComponents.Utils.Behaviors
{
    public class ConfirmationCommand<T> : ICommand
    {
        private readonly ICommand _command;
        private readonly Func<T, string> _confirmationTextFunc;

        public ConfirmationCommand(ICommand command, Func<T, string> confirmationTextFunc)
        {
            _command = command;
            _confirmationTextFunc = confirmationTextFunc;
        }
        
        /// <summary>
        /// The cast to T throws if the parameter is of another type, and this happens before any
        /// prompt is shown.
        /// </summary>
        public void Execute(object parameter)
        {
            if (ShowConfirmationBox((T)parameter))
            {
                _command.Execute(parameter);
            }
        }

        private bool ShowConfirmationBox(T parameter)
        {
            string confirmationText = _confirmationTextFunc.Invoke(parameter);

            // Yes is the default button, so pressing Enter confirms.
            var confirmationBoxResult = MessageBox.Show(confirmationText, "", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);

            return confirmationBoxResult == MessageBoxResult.Yes;
        }

        public bool CanExecute(object parameter)
        {
            return _command.CanExecute(parameter);
        }

        /// <summary>
        /// Handlers attach directly to the inner command's event, so its state changes reach
        /// listeners without relaying.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { _command.CanExecuteChanged += value; }
            remove { _command.CanExecuteChanged -= value; }
        }
    }

    public class ConfirmationCommand : ConfirmationCommand<object>
    {
        /// <summary>
        /// The text is fixed, and the parameter is ignored when the prompt is built.
        /// </summary>
        public ConfirmationCommand(ICommand command, string confirmationText) : base(command, o => confirmationText) { }
    }
}
