namespace LorroTix.UI.Prism.Interaction
{
    /// <summary>
    /// A notification for a folder dialog.
    /// </summary>
    public class FolderDialogNotification : OpenFileDialogNotification
    {
        /// <summary>
        /// Gets or sets the Description property.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the InitialDirectory property.
        /// </summary>
        public new string InitialDirectory { get; set; }

        /// <summary>
        /// Gets or sets the ShowNewFolderButton property.
        /// </summary>
        public bool ShowNewFolderButton { get; set; }
    }
}
