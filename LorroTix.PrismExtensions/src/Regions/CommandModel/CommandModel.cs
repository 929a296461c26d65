using System.Windows.Input;

namespace LorroTix.PrismExtensions.Regions.CommandModel
{
    public class CommandModel : CommandModelBase
    {

        /// <summary>
        /// Command displayed on view
        /// </summary>
        public virtual ICommand Command { get; set; }

        /// <summary>
        /// Command parameter
        /// </summary>
        public virtual object CommandParameter { get; set; }

        /// <summary>
        /// Only a plain property. It raises no change notification, so bindings do not see later
        /// updates.
        /// </summary>
        public bool HideWhenDisabled { get; set; }
    }
}
