using System.Windows;

namespace WPFComponents.Commands.Triggers.Base
{
    /// <summary>
    /// Generic interface designed to support Case Commands in the 
    /// main ui menu, this interface describes the Runnability of
    /// the commands according to license and case level.
    /// </summary>
    internal interface IMenuCommandTrigger
    {
        #region Methods

        /// <summary>
        /// Adds a listener for deactivating this trigger
        /// </summary>
        /// <param name="listener"></param>
        void RegisterTriger(IWeakEventListener listener);

        /// <summary>
        /// Removes a event listener previously registered using the 
        /// RegisterTrigger method.
        /// </summary>
        /// <param name="listener"></param>
        void UnRegisterTriger(IWeakEventListener listener);

        /// <summary>
        /// Called when the command is executed, can be call explicitly to
        /// run the command from code.
        /// </summary>
        /// <param name="parameter"></param>
        void Execute(object parameter);

        /// <summary>
        /// Called to determine whether the command can be run at the moment.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>true if allowed to execute this command.</returns>
        bool CanExecute(object parameter);

        #endregion Methods

        #region Properties

        /// <summary>
        /// Determines whether the command can run according to the Case state.
        /// </summary>
        bool CanReaderRun
        {
            // Set from the case state, apart from the license check in IsLicenseOk.
            get;
            set;
        }

        /// <summary>
        /// Determines whether this command is a checkable command, false by default.
        /// </summary>
        bool IsCheckable
        {
            get;
            set;
        }

        /// <summary>
        /// The checked value of this command, relevant in must case only for
        /// checkable commands.
        /// </summary>
        bool IsChecked
        {
            // Read-only here; only meaningful when IsCheckable is true.
            get;
        }

        /// <summary>
        /// Determines whether the command can be used based on the license currently active
        /// </summary>
        bool IsLicenseOk
        {
            // No setter, so the license state is owned by the implementation and not by callers.
            get;
        }

        #endregion Properties
    }
}
