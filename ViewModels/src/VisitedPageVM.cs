/*
 * Shows a visited web page with its title as the title and its URL as the subtitle. It uses fixed
 * visited-page icons and localized labels.
 */
using System.Drawing;
using Common.Resources;
using Data.Models;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( VisitedPage ) )]
    public class VisitedPageVM : ModelVM<VisitedPage> {
        public VisitedPageVM( VisitedPage content ) : base( content ) { }

        public override Bitmap Icon {
            get { return Icons.visited_pages_16; }
        }

        /// <summary>
        /// The small class icon is the same 16-pixel image as the item icon.
        /// </summary>
        public override Bitmap SmallClassIcon {
            get { return Icons.visited_pages_16; }
        }

        public override Bitmap ClassIcon {
            get { return Icons.visited_pages_32; }
        }

        public override string Title {
            // The title and URL values are passed through unchanged.
            get { return Content.Title.Value; }
        }

        public override string Subtitle {
            get { return Content.Url.Value; }
        }

        public override string Name {
            get { return ResourceService.GetString("DataModelsVisitedPageSinglev"); }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsVisitedPagePlural"); }
        }
    }
}
