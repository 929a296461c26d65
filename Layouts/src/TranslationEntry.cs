namespace Layouts
{
    /// <summary>
    /// Maps a raw value string to display text and optionally an image key.
    /// </summary>
    public class TranslationEntry
    {
        /// <summary>
        /// original string
        /// </summary>
        public string From { get; set; }

        /// <summary>
        /// string to translate to
        /// </summary>
        public string To { get; set; }

        /// <summary>
        /// image
        /// </summary>
        public string ImageKey { get; set; }
    }
}
