using Data.Models;
using Utils;
using Utils.Collections;
using System.Drawing;
using Data.Models.LocationModels;

namespace ViewModels
{
    // this VM should never be used explicitly to make a new VM
    // it exists to make the methods avaiable to all model VMs
    public class ModelVM<T> : AbstractViewModel<T> where T : Model
    {
        public ModelVM(T content)
            : base(content)
        {
        }

        /// <summary>
        /// Base default: no per-item icon, which makes SmallClassIcon fall back to model_16.
        /// </summary>
        public override Bitmap Icon { get { return null; } }
        public override Bitmap ClassIcon { get { return ViewModels.Resources.Icons.model_32; } }
        public override Bitmap SmallClassIcon
        {
            get
            {
                Bitmap icon;
                try
                {
                    icon = Icon;
                }
                catch
                {
                    icon = null;
                }
                // Falls back to the generic 16-pixel model icon when the subclass has no per-item
                // icon or its Icon getter throws, so lists always get some small icon.
                return icon ?? ViewModels.Resources.Icons.model_16;
            }
        }
    }
}
