using System.Linq;
using Presentation.Core;
using Presentation.DataDisplay.Hex.Bookmarks;
using WPFComponents.BookMarks;
using Common.Resources;

namespace Presentation.DataDisplay.Hex.Bookmarks
{
	/// <summary>
	/// This is the bookmarks view content displayed inside bookmark view. It has a bookmark control that controls the bookmark.
	/// </summary>
	internal class BookmarksViewContent : AbstractViewContent<BookmarksViewController>
	{
		/// <summary>
		/// The title is set before a controller may exist, so it falls back to the plain title with
		/// no count.
		/// </summary>
		public BookmarksViewContent()
		{
			SetTitle();
		}

		/// <summary>
		/// The control is built here rather than in the constructor because it binds to the
		/// controller, which is only set by now.
		/// </summary>
		public override void Initialize()
		{
			var control = new BookmarksControl {
				DataContext = Controller
			};

			Content = control;
			base.Initialize();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				// Controller events are dropped on dispose so the controller does not keep calling
				// into a closed pane.
				Controller.UnregisterEvents();
			}
			base.Dispose(disposing);
		}

		public void SetTitle()
		{
			var numOfBookMarks = Controller != null ? Controller.BookMarks.Count() : 0;
			// The count is appended only when there are bookmarks, e.g. 3 bookmarks gives "Title
			// (3)"; zero shows the plain title.
			Title = numOfBookMarks > 0 ? string.Format("{0} ({1})", ResourceService.GetString("ClientDataDisplayHexDataDisplayBookmarksTitle") , numOfBookMarks) : ResourceService.GetString("ClientDataDisplayHexDataDisplayBookmarksTitle");
		}
	}
}
