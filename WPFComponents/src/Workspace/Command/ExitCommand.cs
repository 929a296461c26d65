namespace WPFComponents.Workspace.Command
{
    using System.Windows;

    /// <summary>
    ///     A <see cref="Core.ICommand" /> that is executed when the user chooses to exit the client
    ///     application (typically from the main menu strip).
    /// </summary>
    public class ExitCommand : Core.ICommand
    {
        #region ICommand Members

        /// <summary>
        ///     Runs this instance.
        /// </summary>
        public void Run()
        {
            // Closing the main window goes through its normal closing handlers and does not end
            // the process directly.
            Application.Current.MainWindow.Close();
        }

        #endregion
    }
}
