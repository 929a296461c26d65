/*
 * Wraps one HexBookmark model, set once at construction and read-only from outside afterwards.
 */
namespace WPFComponents.DataDisplay.Hex.Bookmarks
{
    public class HexBookmarkViewModel
    {
        public Data.Models.HexBookmark HexBookmark { get; private set; }

        public HexBookmarkViewModel(Data.Models.HexBookmark hexBookmark)
        {
            HexBookmark = hexBookmark;
        }
    }
}
