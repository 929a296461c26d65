namespace Presentation.Docking
{
    /// <summary>
    /// Defines the strategy that is used to display documents to the user
    /// </summary>
    public enum DockingDocumentStyle
    {
        /// <summary>
        /// Two strategies for how documents are shown to the user.
        /// </summary>
        DockingWindow,

        DockingSDI
    }
}
