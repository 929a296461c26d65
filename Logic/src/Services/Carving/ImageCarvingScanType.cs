namespace Logic.Services.Carving
{
    /// <summary>
    /// Quick is the default value; only FullWithoutFilter carves outside non-allocated space.
    /// </summary>
    public enum ImageCarvingScanType
    {
        /// <summary>
        /// Carving only non-allocated space after running the sanity check
        /// </summary>
        Quick,

        /// <summary>
        /// Carving only non-allocated space without running the sanity check
        /// </summary>
        Full,

        /// <summary>
        /// Carving the entire image without running the sanity check
        /// </summary>
        FullWithoutFilter
    }
}
