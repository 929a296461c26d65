// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>
    /// A command whose parameter is a <typeparamref name="T"/>. A null parameter reaches the
    /// delegates as default(T); a parameter of another type throws InvalidCastException.
    /// </summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : base(executeMethod == null ? null : new Action<object>(parameter => executeMethod(Cast(parameter))),
                   canExecuteMethod == null ? null : new Func<object, bool>(parameter => canExecuteMethod(Cast(parameter))))
        {
        }

        public bool CanExecute(T parameter)
        {
            return ((ICommand)this).CanExecute(parameter);
        }

        public void Execute(T parameter)
        {
            ((ICommand)this).Execute(parameter);
        }

        private static T Cast(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }
    }
}
