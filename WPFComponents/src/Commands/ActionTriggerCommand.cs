using System;
using WPFComponents.Commands.Triggers.Base;

namespace WPFComponents.Commands
{
    /// <summary>
    /// command for menu item with trigger
    /// </summary>
    internal class ActionTriggerCommand : TriggerCommand
    {
        #region Members

        #endregion Members

        #region Constructors

        /// <summary>
        ///defaoult constructor
        /// </summary>
        public ActionTriggerCommand() : this(null)
        {
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="trigger">the trigger</param>
        public ActionTriggerCommand(IMenuCommandTrigger trigger) : base(trigger)
        {
        }

        #endregion Members

        #region ICommand

        /// <summary>
        /// overide RaiseCanExecuteChanged to supoort the global requery logic
        /// </summary>
        public override event EventHandler CanExecuteChanged
        {
            // Handlers are attached to the global RequerySuggested event, so the command is
            // requeried whenever WPF suggests it. Because CommandManager holds these handlers
            // weakly, subscribers must keep their own reference to each handler.
            add { System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }

        #endregion //ICommand
    }
}
