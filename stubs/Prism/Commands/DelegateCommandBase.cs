// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>
    /// A command that calls the delegates it was made with. CanExecuteChanged is raised only when
    /// <see cref="RaiseCanExecuteChanged"/> is called.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly Action<object> _executeMethod;
        private readonly Func<object, bool> _canExecuteMethod;

        /// <summary>
        /// A null <paramref name="canExecuteMethod"/> means the command can always execute.
        /// </summary>
        protected DelegateCommandBase(Action<object> executeMethod, Func<object, bool> canExecuteMethod)
        {
            if (executeMethod == null)
                throw new ArgumentNullException("executeMethod");
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Tells the command's users to ask CanExecute again. Handlers run on the calling thread.
        /// </summary>
        public virtual void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return _canExecuteMethod == null || _canExecuteMethod(parameter);
        }

        void ICommand.Execute(object parameter)
        {
            _executeMethod(parameter);
        }
    }
}
