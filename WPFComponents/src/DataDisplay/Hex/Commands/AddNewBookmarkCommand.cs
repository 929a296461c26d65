/*
 * Opens the bookmark dialog for a byte range of the hex view and, on OK, builds a HexBookmark and
 * adds it through the bookmarks controller. The range comes either from the six-argument
 * constructor or, for the two-argument form, from the current selection at the moment Run is
 * called. After adding, the colours picked in the dialog are written back to the hex view
 * configuration and saved, so the next new bookmark starts with them as its defaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WPFComponents.DataDisplay.Hex.Bookmarks;
using WPFComponents.DataDisplay.Hex.Dialogs;
using WPFComponents.DataDisplay.Hex.HexView;

namespace WPFComponents.DataDisplay.Hex.Commands
{
    internal class AddNewBookmarkCommand : Core.ICommand
    {
        #region Members

        readonly HexDataViewController _hexDataViewController;
        readonly BookmarksViewController _bookmarksViewController;
        readonly HexDataViewConfiguration _config;

        /// <summary>
        /// True only when the six-argument constructor supplied description, notes, offset and
        /// length; otherwise Run takes offset and length from the selection, and description and
        /// notes stay null.
        /// </summary>
        readonly bool _initialized;
        readonly string _description;
        readonly string _notes;
        long _offset;
        long _length;
        #endregion

        #region Constructor
        /// <summary>
        /// Empty bookmark
        /// </summary>
        /// <param name="hexDataViewController"> </param>
        public AddNewBookmarkCommand(BookmarksViewController bookmarksViewController, HexDataViewController hexDataViewController)
        {
            _config = global::Services.Configuration.ConfigurationService.GetSection<HexDataViewConfiguration>();
            _hexDataViewController = hexDataViewController;
            _bookmarksViewController = bookmarksViewController;
        }

        /// <summary>
        /// Initialized bookmark
        /// </summary>
        /// <param name="hexDataViewController"> </param>
        /// <param name="offset"> </param>
        /// <param name="length"> </param>
        /// <param name="description"> </param>
        /// <param name="notes"></param>
        public AddNewBookmarkCommand(BookmarksViewController bookmarksViewController, HexDataViewController hexDataViewController, string description, string notes, long offset, long length)
            : this(bookmarksViewController, hexDataViewController)
        {
            _initialized = true;
            _description = description;
            _notes = notes;
            _offset = offset;
            _length = length;
        }
        #endregion

        #region Public Methods

        public void Run()
        {
            if (!_initialized)
            {
                // A selection made backwards has a negative length, so the start is the lower end:
                // offset 100 with length -20 gives offset 80 and length 20.
                _offset = Math.Min(_hexDataViewController.SelectionOffset, _hexDataViewController.SelectionOffset + _hexDataViewController.SelectionLength);
                _length = Math.Abs(_hexDataViewController.SelectionLength);
            }

            // If Data is not a MemoryRange this is null, and null is what both the dialog and the
            // new bookmark receive.
            var memoryRange = _hexDataViewController.Data as Data.Memory.MemoryRange;
            var dialog = new BookmarkWindow(memoryRange, _description, _notes, _offset, _length, _config.BookmarksMarkerBgColor, _config.BookmarksMarkerTextColor);
            if (dialog.ShowDialog(Workspace.WorkspaceManager.MainWindowWin32) == DialogResult.OK)
            {
                var bookmark = new Data.Models.HexBookmark(dialog.Description, dialog.Notes, memoryRange, dialog.Offset, dialog.Length, dialog.BgColor, dialog.TextColor, dialog.TextValue);
                Complete(bookmark);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Adds the finished bookmark and then remembers its colours as the new defaults for later
        /// bookmarks.
        /// </summary>
        protected void Complete(Data.Models.HexBookmark bookmark)
        {
            _bookmarksViewController.AddBookmark(bookmark);

            Color bgColor = bookmark.BgColor;
            Color textColor = bookmark.TextColor;
            // Saves only when a colour differs from the stored default, so accepting the default
            // colours does not rewrite the configuration.
            if (_config.BookmarksMarkerBgColor != bgColor || _config.BookmarksMarkerTextColor != textColor)
            {
                _config.BookmarksMarkerBgColor = bgColor;
                _config.BookmarksMarkerTextColor = textColor;
                _config.Save();
            }
        }
        #endregion
    }
}
