namespace LorroTix.PrismExtensions.Commands
{
    /// <summary>
    /// Defines an object that exposes a mechanism for raising command changed of commands.
    /// </summary>
    public interface IRaiseCanExecuteChanged
    {
        /// <summary>
        /// Tells command sources to query CanExecute again.
        /// </summary>
        void RaiseCanExecuteChanged();
    }
}
