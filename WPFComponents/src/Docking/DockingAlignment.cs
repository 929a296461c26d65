namespace WPFComponents.Docking
{
    /// <summary>
    /// Specifies the alignment used to define the default location for 
    /// <see cref="T:Viking.UI.Controls.PaneCollection"/> objects.
    /// </summary>
    public enum DockingAlignment
    {
        /// <summary>
        /// Aligns with the left span of the container.
        /// </summary>
        Left,

        /// <summary>
        /// Aligns with the right span of the container.
        /// </summary>
        Right,

        /// <summary>
        /// Aligns with the top span of the container.
        /// </summary>
        Top,

        /// <summary>
        /// Aligns with the bottom span of the container.
        /// </summary>
        Bottom
    }
}
