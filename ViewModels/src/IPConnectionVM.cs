/*
 * Gives IP connection records an icon and a localized plural name; title and subtitle are not
 * overridden here.
 */
using System.Text;
using Data.Models;
using Utils;
using Utils.Collections;
using ViewModels.Resources;
using System.Drawing;

namespace ViewModels
{
    [ViewModel(typeof(IPConnection))]
    public class IPConnectionVM : ModelVM<IPConnection>
    {
        public IPConnectionVM(IPConnection content)
            : base(content)
        {
        }

        /// <summary>
        /// The class icon reuses the 16 pixel image, the same one Icon returns.
        /// </summary>
        public override Bitmap ClassIcon { get { return Icons.ipconnection_16; } }
        public override Bitmap Icon { get { return Icons.ipconnection_16; } }

        public override string PluralName
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsIPConnectionPlural");
            }
        }
    }
}
