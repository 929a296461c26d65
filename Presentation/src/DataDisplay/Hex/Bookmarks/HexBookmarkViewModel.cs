/*
 * Wraps a single hex bookmark, set once at construction, for presentation binding.
 */
using Data.Models;

namespace Presentation.DataDisplay.Hex.Bookmarks
{
    public class HexBookmarkViewModel
    {
        /// <summary>
        /// Assigned only by the constructor, so a view model never switches to another bookmark.
        /// </summary>
        public HexBookmark HexBookmark
        {
            get;
            private set;
        }

        public HexBookmarkViewModel(HexBookmark hexBookmark)
        {
            this.HexBookmark = hexBookmark;
        }
    }
}
