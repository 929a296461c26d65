/*
 * Event data carrying a bookmark command's status and whether it targets an entity bookmark; both
 * values can be changed after construction, and IsEntityBookmark starts as false.
 */
using System;

namespace WPFComponents.Utils
{
    public class BookmarkCommandEventArgs : EventArgs
    {
        public BookmarkCommandEventArgs(BookmarkCommandStatus status)
        {
            CommandStatus = status;
        }

        public BookmarkCommandStatus CommandStatus { get; set; }

        public bool IsEntityBookmark { get; set; }
    }
}
