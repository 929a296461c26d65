/*
 * Supplies icons and localized singular and plural labels for a searched item. Title and Subtitle
 * are not overridden, so they come from the ModelVM base class.
 */
using System.Drawing;
using Common.Resources;
using Data.Models;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel(typeof(SearchedItem))]
    public class SearchedItemVM : ModelVM<SearchedItem> {
        public SearchedItemVM(SearchedItem content) : base(content) {
            
        }

        public override Bitmap Icon {
            get { return Icons.SearchedItem16; }
        }

        public override Bitmap ClassIcon {
            get { return Icons.SearchedItem32; }
        }

        public override Bitmap SmallClassIcon {
            // The same 16-pixel image serves as both the item icon and the small class icon.
            get { return Icons.SearchedItem16; }
        }

        public override string Name {
            get { return ResourceService.GetString("SearchedItem"); }
        }

        public override string PluralName {
            get { return ResourceService.GetString("SearchedItemPlural"); }
        }
    }
}
