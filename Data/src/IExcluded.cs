using Services;

namespace Data
{
    /// <summary>
    /// Supports the Excluded status on an object.
    /// </summary>
    public interface IExcluded : IIdentifiable
    {
        bool IsChecked { get; set; }

        bool IsBookmarked { get; }

        /// <summary>
        /// Setting Bookmark is expected to drive IsBookmarked, which has no setter of its own.
        /// </summary>
        EntityBookmark Bookmark { get; set; }
    }
}
