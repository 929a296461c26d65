/*
 * Builds the hex view's right-click menu with copy-selection, save-selection and add-bookmark
 * entries, each wrapping a command bound to the work item's controllers.
 */
using System.Windows.Forms;
using Common.Resources;
using WPFComponents.CommandStrip;
using WPFComponents.DataDisplay.Hex.Commands;
using WPFComponents.Properties;

namespace WPFComponents.DataDisplay.Hex.HexView
{
  internal class HexDataViewContextMenuStrip : ContextMenuStrip
  {
    #region Constructor

    private HexDataViewContextMenuStrip()
    {
      ShowCheckMargin = false;
      ShowImageMargin = false;
    }

    public HexDataViewContextMenuStrip(HexDataDisplayerWorkItem workItem)
    {
      // With a null work item the menu is created with no entries.
      if (workItem != null)
      {
        // Each entry gets a key, a localized caption and an icon; copy and save act on the hex
        // view controller, and adding a bookmark uses both the bookmarks controller and the hex
        // view controller.
        var copySelectionCommand = new OldMenuStripCommand("CopySelection", ResourceService.GetString("ClientDataDisplayHexDataDisplayHexViewCopySelection"),
          Resources.Copy, null, new CopySelectionCommand(workItem.HexDataViewController));
        var saveSelectionCommand = new OldMenuStripCommand("SaveSelection", ResourceService.GetString("ClientDataDisplayHexDataDisplayHexViewSaveSelection"),
          Resources.Save, null, new SaveSelectionCommand(workItem.HexDataViewController));
        var addBookmarkCommand = new OldMenuStripCommand("AddBookmarks", ResourceService.GetString("ClientDataDisplayHexDataDisplayHexViewAddbookmarks"),
          Resources.Bookmark, null, new AddNewBookmarkCommand(workItem.BookmarksViewController, workItem.HexDataViewController));

        // Entries appear in the order they are added here: copy, then save, then add bookmark.
        Items.AddRange(new[] { copySelectionCommand, saveSelectionCommand, addBookmarkCommand });
      }
    }
    #endregion
  }
}
