/*
 * Keeps a name-keyed registry of Prism delegate commands for derived view models, each one
 * optionally joined to a composite command. Every RegisterCommand overload ends in one of two full
 * overloads, one for commands with a typed parameter and one for parameterless commands. These
 * create a command only the first time a name is used and otherwise return the one already stored.
 * A name is given either as a string or as a property expression. UnregisterCommands detaches the
 * commands from their composites, and the Invalidate methods raise CanExecuteChanged so bound
 * controls ask again whether each command can run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using WPFComponents.DecodingTool.UI.Extensions;

namespace WPFComponents.DecodingTool.UI.ViewModels.Common
{
    public abstract class CommandsViewModel : ViewModelBase
    {
        /// <summary>
        /// Maps each command name to its command and to the composite it joined when it was
        /// created, or null if it joined none; no code here removes entries.
        /// </summary>
        private readonly Dictionary<string, Tuple<DelegateCommandBase, CompositeCommand>> _registeredCommands = new Dictionary<string, Tuple<DelegateCommandBase, CompositeCommand>>();
        #region Commands

        /// <summary>
        /// Projects the stored commands lazily, so each enumeration also includes commands
        /// registered since.
        /// </summary>
        public IEnumerable<DelegateCommandBase> Commands
        {
            get { return _registeredCommands.Values.Select(x => x.Item1); }
        }

        #endregion


        protected DelegateCommand<TParameter> RegisterCommand<TParameter>(string commandName, Action<TParameter> execute, Func<TParameter, bool> canExecute = null)
        {
            // The null cast selects the overload that takes a composite, and a null execute
            // becomes a no-op, so the full overload's null check is never reached from here.
            return RegisterCommand(
                commandName,
                (CompositeCommand) null,
                execute ?? ((parameter) => {}),
                canExecute);
        }

        protected DelegateCommand RegisterCommand(string commandName, Action execute, Func<bool> canExecute = null)
        {
            return RegisterCommand(
                commandName,
                (CompositeCommand) null,
                execute ?? (() => {}),
                canExecute);
        }

        /// <summary>
        /// Uses the name that ExtractPropertyName returns from the expression as the key, and joins
        /// no composite.
        /// </summary>
        protected DelegateCommand<TParameter> RegisterCommand<TParameter>(Expression<Func<object>> property, Action<TParameter> execute, Func<TParameter, bool> canExecute = null)
        {
            var commandName = property.ExtractPropertyName();
            return RegisterCommand(
                commandName,
                execute,
                canExecute);
        }

        protected DelegateCommand RegisterCommand(Expression<Func<object>> property, Action execute, Func<bool> canExecute = null)
        {
            var commandName = property.ExtractPropertyName();
            return RegisterCommand(
                commandName,
                execute,
                canExecute);
        }


        protected DelegateCommand<TParameter> RegisterCommand<TParameter>(string commandName, CompositeCommand compositeCommand, Action<TParameter> execute, Func<TParameter, bool> canExecute = null)
        {
            if (commandName == null)
            {
                throw new ArgumentNullException("commandName");
            }
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            // For a repeated name the existing entry wins, and the execute, canExecute and
            // composite passed on this call are ignored.
            Tuple<DelegateCommandBase, CompositeCommand> command;
            if (!_registeredCommands.TryGetValue(commandName, out command))
            {
                // A null canExecute means the command can always run.
                var delegateCommand = new DelegateCommand<TParameter>(
                    execute,
                    canExecute ?? ((parameter) => true));
                command = new Tuple<DelegateCommandBase, CompositeCommand>(delegateCommand, compositeCommand);
                // The command joins the composite only here, at its first registration.
                if (compositeCommand != null)
                {
                    compositeCommand.RegisterCommand(command.Item1);
                }
                _registeredCommands.Add(commandName, command);
            }
            // If the name was first registered with another parameter type or as a parameterless
            // command, this cast throws InvalidCastException.
            return (DelegateCommand<TParameter>) command.Item1;
        }

        protected DelegateCommand RegisterCommand(string commandName, CompositeCommand compositeCommand, Action execute, Func<bool> canExecute = null)
        {
            if (commandName == null)
            {
                throw new ArgumentNullException("commandName");
            }
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            Tuple<DelegateCommandBase, CompositeCommand> command;
            if (!_registeredCommands.TryGetValue(commandName, out command))
            {
                var delegateCommand = new DelegateCommand(
                    execute,
                    canExecute ?? (() => true));
                command = new Tuple<DelegateCommandBase, CompositeCommand>(delegateCommand, compositeCommand);
                if (compositeCommand != null)
                {
                    compositeCommand.RegisterCommand(command.Item1);
                }
                _registeredCommands.Add(commandName, command);
            }
            // Throws InvalidCastException if the name already holds a generic DelegateCommand<T>.
            return (DelegateCommand) command.Item1;
        }

        /// <summary>
        /// Forwards to the string overload but returns the command as DelegateCommandBase rather
        /// than as its concrete type.
        /// </summary>
        protected DelegateCommandBase RegisterCommand<TParameter>(Expression<Func<object>> property, CompositeCommand compositeCommand, Action<TParameter> execute, Func<TParameter, bool> canExecute = null)
        {
            var commandName = property.ExtractPropertyName();
            return RegisterCommand(
                commandName,
                compositeCommand,
                execute,
                canExecute);
        }

        protected DelegateCommandBase RegisterCommand(Expression<Func<object>> property, CompositeCommand compositeCommand, Action execute, Func<bool> canExecute = null)
        {
            var commandName = property.ExtractPropertyName();
            return RegisterCommand(
                commandName,
                compositeCommand,
                execute,
                canExecute);
        }


        /// <summary>
        /// Takes the commands out of the composites they joined, once other view models replace
        /// this one.
        /// </summary>
        protected void UnregisterCommands()
        {
            // Only entries that joined a composite are detached; the commands stay in the registry
            // and can still be invalidated or returned again.
            foreach (var command in _registeredCommands.Values.Where(x => x.Item2 != null))
            {
                command.Item2.UnregisterCommand(command.Item1);
            }
        }

        protected void InvalidateAllCommands()
        {
            InvalidateCommands(Commands);
        }

        protected void InvalidateCommand(string commandName)
        {
            // Matches names by exact ordinal comparison, so an unknown name, or one that differs
            // only in case, raises nothing.
            InvalidateCommands(
                _registeredCommands.Where(x => string.Compare(x.Key, commandName, StringComparison.Ordinal) == 0).
                    Select(x => x.Value.Item1)
                );
        }

        protected void InvalidateCommands(IEnumerable<DelegateCommandBase> commands)
        {
            foreach (var command in commands)
            {
                command.RaiseCanExecuteChanged();
            }
        }
    }
}
