using Microsoft.Practices.Prism.Commands;

namespace WPFComponents.DecodingTool.UI.Commands
{
    /// <summary>
    /// The decoding tool's shared commands: the view models register their own command with these,
    /// so a toolbar or menu bound here runs the command of whichever view model offers it.
    /// </summary>
    public static class DecodingCommands
    {
        private static readonly CompositeCommand _addFunctionCommand = new CompositeCommand();
        private static readonly CompositeCommand _removeFunctionCommand = new CompositeCommand();

        /// <summary>
        /// Appends the function chosen in the catalog to the selected column.
        /// </summary>
        public static CompositeCommand AddFunctionCommand
        {
            get { return _addFunctionCommand; }
        }

        /// <summary>
        /// Removes the selected function from the column's function chain.
        /// </summary>
        public static CompositeCommand RemoveFunctionCommand
        {
            get { return _removeFunctionCommand; }
        }
    }
}
