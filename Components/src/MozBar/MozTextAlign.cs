namespace Components.MozBar {
    /// <summary>
    /// Specifies whether the image, background
    /// color, and boder (if any) should be drawn below the text (Bottom), above the
    /// text (Top) or to the left of the text (Left). Fot MozItems with MozItemStyle
    /// Text or Picture, this property is ignored.
    /// </summary>
    public enum MozTextAlign {
        /// <summary>
        /// Per the type summary, the image, background and border go below the text.
        /// </summary>
        Bottom,
        /// <summary>
        /// No summary is given for this member; only Bottom, Top and Left are described.
        /// </summary>
        Right,
        Top,
        Left
    }
}
