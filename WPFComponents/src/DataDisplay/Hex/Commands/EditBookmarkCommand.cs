/*
 * Shows the bookmark dialog prefilled from an existing HexBookmark and, on OK, writes the edited
 * description, notes, colours and range back into that same object before asking the bookmarks
 * controller to update it.
 */
using System;
using System.Windows.Forms;
using Data.Models;
using WPFComponents.DataDisplay.Hex.Bookmarks;
using WPFComponents.DataDisplay.Hex.Dialogs;

namespace WPFComponents.DataDisplay.Hex.Commands
{
    internal class EditBookmarkCommand : Core.ICommand
    {
        #region Members

        readonly BookmarksViewController _bookmarksViewController;
        readonly HexBookmark _bookmark;

        #endregion

        #region Constructor
        public EditBookmarkCommand(BookmarksViewController bookmarksViewController, HexBookmark bookmark)
        {
            // A null bookmark is rejected here, because Run reads its values to fill the dialog.
            if (bookmark == null)
            {
                throw new ArgumentException();
            }

            _bookmarksViewController = bookmarksViewController;
            _bookmark = bookmark;
        }
        #endregion

        #region Public Methods

        public void Run()
        {
            var dialog = new BookmarkWindow(_bookmark.Source.Value, _bookmark.Content.Value, _bookmark.Notes.Value, _bookmark.Offset.Value, _bookmark.Length.Value, _bookmark.BgColor, _bookmark.TextColor);
            if (dialog.ShowDialog(Workspace.WorkspaceManager.MainWindowWin32) == DialogResult.OK)
            {
                _bookmark.Content.Value = dialog.Description;
                _bookmark.Notes.Value = dialog.Notes;

                _bookmark.BgColor = dialog.BgColor;
                _bookmark.TextColor = dialog.TextColor;

                // The source stays the same; only offset, length and the dialog's text value are
                // passed on, after the direct property edits above.
                _bookmark.Update(_bookmark.Source.Value, dialog.Offset, dialog.Length, dialog.TextValue);
                _bookmarksViewController.UpdateBookmark(_bookmark);
            }
        }
        #endregion
    }
}
