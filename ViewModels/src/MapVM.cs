/*
 * Gives map records 16 and 32 pixel map icons and localized singular and plural names; the content
 * itself is never read here.
 */
using System.Text;
using Data.Models;
using Utils;
using Utils.Collections;
using ViewModels.Resources;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Data.Models.LocationModels;
using Data.Fields;

namespace ViewModels
{
    [ViewModel(typeof(Data.Models.Map))]
    public class MapVM : ModelVM<Map>
    {
        public MapVM(Map content)
            : base(content)
        {
        }

        public override Bitmap Icon { get { return Icons.Map16; } }
        public override Bitmap ClassIcon { get { return Icons.Map32; } }
        /// <summary>
        /// Returning Map16 directly gives the same image that ModelVM's fallback would have taken
        /// from Icon.
        /// </summary>
        public override Bitmap SmallClassIcon { get { return Icons.Map16; } }

        public override string Name
        {
            get { return Common.Resources.ResourceService.GetString("Map"); }
        }

        public override string PluralName
        {
            get { return Common.Resources.ResourceService.GetString("MapPlural"); }
        }
    }
}
