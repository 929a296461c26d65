// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>
    /// One command standing for several: it can execute when it holds commands and every one of
    /// them can, and executing it executes each of them in the order they were registered.
    /// </summary>
    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> _commands = new List<ICommand>();

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A command registered twice is executed once.
        /// </summary>
        public virtual void RegisterCommand(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");
            lock (_commands)
            {
                if (_commands.Contains(command))
                    return;
                _commands.Add(command);
            }
            command.CanExecuteChanged += OnRegisteredCommandCanExecuteChanged;
            OnCanExecuteChanged();
        }

        public virtual void UnregisterCommand(ICommand command)
        {
            bool removed;
            lock (_commands)
                removed = _commands.Remove(command);
            if (removed)
            {
                command.CanExecuteChanged -= OnRegisteredCommandCanExecuteChanged;
                OnCanExecuteChanged();
            }
        }

        public virtual bool CanExecute(object parameter)
        {
            ICommand[] commands = Snapshot();
            if (commands.Length == 0)
                return false;
            foreach (var command in commands)
            {
                if (!command.CanExecute(parameter))
                    return false;
            }
            return true;
        }

        public virtual void Execute(object parameter)
        {
            foreach (var command in Snapshot())
                command.Execute(parameter);
        }

        private ICommand[] Snapshot()
        {
            lock (_commands)
                return _commands.ToArray();
        }

        private void OnRegisteredCommandCanExecuteChanged(object sender, EventArgs e)
        {
            OnCanExecuteChanged();
        }

        protected virtual void OnCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
