namespace Layouts
{
    /// <summary>
    /// Links a model-supplied key to a named image, so values can choose images without knowing
    /// names.
    /// </summary>
    public class ImageEntry
    {
        /// <summary>
        /// name used to access this image by
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// key passed by model along with values identifying which images should be used.
        /// </summary>
        public string Key { get; set; }
    }
}
