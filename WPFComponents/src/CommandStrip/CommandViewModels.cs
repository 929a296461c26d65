using System.Windows;
using WPFComponents.Utils.MVVM;

namespace WPFComponents.CommandStrip
{
    /// <summary>
    /// The status of a ICommandItem is used to indicate, if it is active or not.
    /// </summary>
    public enum CommandItemStatus
    {
        /// <summary>
        /// Active - default
        /// </summary>
        Active,

        /// <summary>
        /// Should be used by ICommandItems implementing the ICheckableCommandItem interface
        /// </summary>
        ActiveSelected,

        /// <summary>
        /// Disabled - Item is visible but disabled
        /// </summary>
        Disabled,

        /// <summary>
        /// Hidden - Item is invisible
        /// </summary>
        Hidden,

        /// <summary>
        /// Should be used for hiding a command in the command strip but shows the command in a executable state in execution scenarios.
        /// </summary>
        HiddenDisabled
    }

    /// <summary>
    /// A delegate for evaluating the status of a ICommand 
    /// </summary>
    /// <param name="command">the command to evaluate</param>
    /// <returns></returns>
    public delegate CommandItemStatus CommandItemStatusEvaluatorDelegate(ICommandItem command);

    /// <summary>
    /// Classes which implement this interface can update their status based on UI triggers (e.g. Active/Inactive Case)
    /// </summary>
    public interface IStatusUpdatable
    {
        /// <summary>
        /// Updates the status.
        /// </summary>
        /// <returns></returns>
        CommandItemStatus UpdateStatus();
    }
}
