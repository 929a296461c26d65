/*
 * Bookmark command modes: add, edit or delete; Add is zero.
 */
namespace WPFComponents.Utils
{
    public enum BookmarkCommandStatus
    {
        Add,
        Edit,
        Delete
    }
}
