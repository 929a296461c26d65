using WPFComponents.Commands.Triggers.Base;
namespace WPFComponents.Commands
{
    /// <summary>
    /// command for menu item with trigger
    /// </summary>
    internal class TriggerCommand : DispatcherCommand
    {
        #region Members

        private IMenuCommandTrigger _trigger;

        #endregion Members

        #region Constructors

        /// <summary>
        ///defaoult constructor
        /// </summary>
        /// 
        public TriggerCommand() : this(null)
        {
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="trigger"> trigger object</param>
        public TriggerCommand(IMenuCommandTrigger trigger)
        {
            // Assign through the property so the trigger is registered and its checkable flag is
            // copied.
            Trigger = trigger;
        }

        #endregion Members

        #region ICommand

        /// <summary>
        /// overide the CanExecute to use the given trigger 
        /// </summary>
        /// <param name="parameter">the param</param>
        /// <returns></returns>
        public override bool CanExecute(object parameter)
        {
            if (_trigger != null)
            {
                // An unlicensed trigger hides the item as a side effect of CanExecute, and the
                // command reports that it cannot run.
                IsVisible = _trigger.IsLicenseOk;
                if (!_trigger.IsLicenseOk)
                {
                    return false;
                }

                if (IsCheckable)
                {
                    // The checked state is refreshed on every CanExecute query, but only for
                    // checkable items.
                    IsChecked = _trigger.IsChecked;
                }

                return _trigger.CanExecute(parameter);
            }
            // With no trigger the command is always enabled.
            return true;
        }

        /// <summary>
        /// overid for the trigrtatt execution
        /// </summary>
        /// <param name="parameter">parameter</param>
        public override void Execute(object parameter)
        {
            if (_trigger != null)
            {
                // The trigger's CanExecute result is ignored here; Execute runs whatever it
                // returns.
                _trigger.CanExecute(parameter);
                _trigger.Execute(parameter);
            }
        }

        /// <summary>
        /// the given trigger object
        /// </summary>
        public IMenuCommandTrigger Trigger
        {
            get { return _trigger; }

            set
            {
                // Unregister from the previous trigger first, so a replaced trigger no longer
                // refers to this command.
                if (_trigger != null)
                {
                    _trigger.UnRegisterTriger(this);
                }
                _trigger = value;
                if (_trigger != null)
                {
                    _trigger.RegisterTriger(this);
                    // IsCheckable is copied only when a trigger is set; setting a null trigger
                    // keeps the previous value.
                    IsCheckable = _trigger.IsCheckable;
                }
            }
        }
        #endregion //ICommand
    }
}
