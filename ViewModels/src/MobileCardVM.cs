/*
 * Presents mobile card records with card icons, a fixed title and a localized plural label.
 */
using System.Text;
using Data.Models;
using Utils;
using Utils.Collections;
using System.Drawing;

namespace ViewModels
{
    [ViewModel(typeof(MobileCard))]
    public class MobileCardVM : ModelVM<MobileCard>
    {
        public MobileCardVM(MobileCard content)
            : base(content)
        {
        }

        /// <summary>
        /// With Icon set, ModelVM's SmallClassIcon returns this 16 pixel card image.
        /// </summary>
        public override Bitmap Icon { get { return ViewModels.Resources.Icons.MobileCard_16; } }
        public override Bitmap ClassIcon { get { return ViewModels.Resources.Icons.MobileCard_32; } }
        public override string Title
        {
            // The title is the fixed localized singular name and ignores the card's content, so
            // every card gets the same title.
            get { return Common.Resources.ResourceService.GetString("DataModelsMobileCardSingle"); }
        }

        public override string PluralName
        {
            get { return Common.Resources.ResourceService.GetString("DataModelsMobileCardPlural"); }
        }
    }
}
