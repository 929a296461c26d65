/*
 * Supplies icons and localized singular and plural names for a shared file. Title and subtitle are
 * left to the ModelVM base class.
 */
using System.Drawing;
using Common.Resources;
using Data.Models;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel(typeof(SharedFile))]
    public class SharedFileVM : ModelVM<SharedFile> {
        public SharedFileVM(SharedFile content) : base(content) {
            
        }

        public override Bitmap Icon {
            get { return Icons.ShareFile16; }
        }

        public override Bitmap ClassIcon {
            get { return Icons.ShareFile32; }
        }

        public override Bitmap SmallClassIcon {
            // SmallClassIcon reuses the 16-pixel image that Icon returns, while ClassIcon has its
            // own 32-pixel image.
            get { return Icons.ShareFile16; }
        }

        public override string Name {
            get { return ResourceService.GetString("SharedFile"); }
        }

        public override string PluralName {
            get { return ResourceService.GetString("SharedFilePlural"); }
        }
    }
}
