/*
 * Shows a web bookmark with its title and URL. It uses the same bookmark icons as the hex bookmark
 * view model, with a localized plural label.
 */
using System.Drawing;
using Common.Resources;
using Data.Models;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( WebBookmark ) )]
    public class WebBookmarkVM : ModelVM<WebBookmark> {
        public WebBookmarkVM( WebBookmark content ) : base( content ) { }

        public override Bitmap Icon {
            get { return Icons.bookmark_16; }
        }

        /// <summary>
        /// The 16-pixel image also serves as the small class icon.
        /// </summary>
        public override Bitmap SmallClassIcon {
            get { return Icons.bookmark_16; }
        }

        public override Bitmap ClassIcon {
            get { return Icons.bookmark_32; }
        }

        public override string Title {
            get { return Content.Title.Value; }
        }

        public override string Subtitle {
            // The URL is shown exactly as stored.
            get { return Content.Url.Value; }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsWebBookmarkPlural"); }
        }
    }
}
