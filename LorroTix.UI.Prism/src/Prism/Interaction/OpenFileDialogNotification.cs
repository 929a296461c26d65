namespace LorroTix.UI.Prism.Interaction
{
    /// <summary>
    /// Adds the open-only options; FolderDialogNotification derives from this type as well.
    /// </summary>
    public class OpenFileDialogNotification : FileDialogNotification
    {
        /// <summary>
        /// Gets or sets the Multiselect property.
        /// </summary>
        public bool Multiselect { get; set; }

        /// <summary>
        /// Gets or sets the ReadOnlyChecked property.
        /// </summary>
        public bool ReadOnlyChecked { get; set; }

        /// <summary>
        /// Gets or sets the ShowReadOnly property.
        /// </summary>
        public bool ShowReadOnly { get; set; }
    }
}
