using System.Windows;

namespace LorroTix.UI.Prism.Interaction
{
    /// <summary>
    /// A notification for a save file dialog.
    /// </summary>
    public class SaveFileDialogNotification : FileDialogNotification
    {
        /// <summary>
        /// Gets or sets the CreatePrompt property.
        /// </summary>
        public bool CreatePrompt { get; set; }

        /// <summary>
        /// Gets or sets the OverwritePrompt property.
        /// </summary>
        public bool OverwritePrompt { get; set; }

        /// <summary>
        /// Creates a new <see cref="SaveFileDialogNotification" />.
        /// </summary>
        public SaveFileDialogNotification()
        {
            // Only the save dialog turns on name validation by default; open dialogs keep the
            // false default of the base.
            this.ValidateNames = true;
        }
    }
}
