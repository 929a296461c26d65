/*
 * Shows the bookmarks as a view by hosting a BookmarksControl bound to the controller, and titles
 * the view with the bookmark count.
 */
using System.Linq;
using Common.Resources;
using WPFComponents.BookMarks;
using WPFComponents.Core;

namespace WPFComponents.DataDisplay.Hex.Bookmarks
{
    class BookmarksViewContent : AbstractViewContent<BookmarksViewController>
    {
        public BookmarksViewContent()
        {
            // Controller may still be null here, in which case the count is taken as 0.
            SetTitle();
        }

        public override void Initialize()
        {
            var bookmarksControl = new BookmarksControl
            {
                DataContext = Controller
            };
            Content = bookmarksControl;
            base.Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Controller.UnregisterEvents();
            }
            base.Dispose(disposing);
        }

        public void SetTitle()
        {
            int count = Controller != null ? Controller.BookMarks.Count() : 0;
            // With 3 bookmarks the title is the localised title followed by " (3)", and with none
            // the count is left out.
            Title = count > 0 ? string.Format("{0} ({1})", ResourceService.GetString("ClientDataDisplayHexDataDisplayBookmarksTitle"), count) : ResourceService.GetString("ClientDataDisplayHexDataDisplayBookmarksTitle");
        }
    }
}
