/*
 * Edits one hex bookmark through a dialog and writes the accepted values back. Run opens a
 * BookmarkWindow pre-filled from the bookmark. Only an OK result applies the new description,
 * notes, colours, offset, length and text to the bookmark, and then the view controller is told to
 * redisplay it.
 */
using System;
using Data.Models;
using Presentation.Core;
using Presentation.DataDisplay.Hex.Bookmarks;
using Presentation.DataDisplay.Hex.Dialogs;

namespace Presentation.DataDisplay.Hex.Commands 
{
    internal class EditBookmarkCommand : ICommand
    {
        private readonly BookmarksViewController _bookmarksViewController;
        private readonly HexBookmark _bookmark;
        public EditBookmarkCommand(BookmarksViewController bookmarksViewController, HexBookmark bookmark)
        {
            // A null bookmark is rejected at construction, so Run can dereference it without
            // further checks.
            if (bookmark == null)
            {
                throw new ArgumentException();
            }

            _bookmarksViewController = bookmarksViewController;
            _bookmark = bookmark;
        }


        public void Run()
        {
            var bookmarkForm = new BookmarkWindow(_bookmark.Source.Value, _bookmark.Content.Value, _bookmark.Notes.Value,
                _bookmark.Offset.Value, _bookmark.Length.Value, _bookmark.BgColor, _bookmark.TextColor);
                                                  

            if (bookmarkForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _bookmark.Content.Value = bookmarkForm.Description;
                _bookmark.Notes.Value = bookmarkForm.Notes;
                _bookmark.BgColor = bookmarkForm.BgColor;
                _bookmark.TextColor = bookmarkForm.TextColor;

                // The bookmark's existing Source is passed back unchanged, so only its range and
                // text value are replaced. The controller is notified after every field has been
                // updated.
                _bookmark.Update(_bookmark.Source.Value, bookmarkForm.Offset, bookmarkForm.Length, bookmarkForm.TextValue);

                _bookmarksViewController.UpdateBookmark(_bookmark);
            }
        }
    }
}
