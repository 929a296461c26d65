using System;
using System.Windows.Input;

namespace WPFComponents.Commands
{
    /// <summary>
    /// ICommand backed by delegates. Without canExecute the command is always executable, and
    /// without execute, Execute does nothing.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        #region Fields

        protected Predicate<object> _canExecute;
        protected Action<object> _execute;

        #endregion

        #region Constructor

        public DelegateCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion

        #region ICommand Members

        public virtual bool CanExecute(object parameter)
        {
            if (_canExecute == null)
                return true;
            return _canExecute(parameter);
        }

        public virtual event EventHandler CanExecuteChanged;

        public virtual void Execute(object parameter)
        {
            if (_execute != null)
                _execute(parameter);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Bound controls re-query CanExecute only when this is called. Nothing in this class calls
        /// it on its own.
        /// </summary>
        public virtual void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
                CanExecuteChanged(this, EventArgs.Empty);
        }

        #endregion
    }
}
