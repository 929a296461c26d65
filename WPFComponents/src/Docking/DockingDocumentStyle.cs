namespace WPFComponents.Docking
{
    /// <summary>
    /// Describes the various options for how to style a document.
    /// </summary>
    public enum DockingDocumentStyle
    {
#pragma warning disable 1591        // These aren't documented in designer savvy terms, those are obsolete...
        DockingWindow,
        DockingSDI
#pragma warning restore 1591
    }
}
