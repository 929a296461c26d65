/*
 * Presents an installed application record with its name as the title, an empty subtitle, 32 and
 * 16 pixel icons and a localized plural label.
 */
using System.Text;
using Data.Models;
using Utils;
using Utils.Collections;
using System.Drawing;
using Data.Models.ApplicationModels;
using ViewModels.Resources;

namespace ViewModels
{
    [ViewModel(typeof(InstalledApplication))]
    public class InstalledApplicationVM : ModelVM<InstalledApplication>
    {
        public InstalledApplicationVM(InstalledApplication content)
            : base(content)
        {
        }

        public override Bitmap ClassIcon { get { return Icons.installedapp32; } }
        /// <summary>
        /// With Icon set, ModelVM's SmallClassIcon returns this image instead of the generic model
        /// icon.
        /// </summary>
        public override Bitmap Icon { get { return Icons.installedapp16; } }

        public override string Title
        {
            get { return Content.Name.Value; }
        }

        public override string Subtitle
        {
            get
            {
                return "";
            }
        }

        public override string PluralName
        {
            get
            {
                return Common.Resources.ResourceService.GetString("DataModelsInstalledApplicationPlural");
            }
        }
    }
}
