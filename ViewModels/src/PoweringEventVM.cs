/*
 * Shows a power event with fixed power icons. The title is the localized singular label, so every
 * event shows the same title, and the plural label also comes from resources.
 */
using System.Drawing;
using Common.Resources;
using Data.Models;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( PoweringEvent ) )]
    public class PoweringEventVM : ModelVM<PoweringEvent> {
        public PoweringEventVM( PoweringEvent content ) : base( content ) { }

        public override Bitmap Icon {
            get { return Icons.power_16; }
        }

        public override Bitmap ClassIcon {
            get { return Icons.power_32; }
        }

        /// <summary>
        /// None of the event's own data is read for the title.
        /// </summary>
        public override string Title {
            get { return ResourceService.GetString("DataModelsPoweringEventSingle"); }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsPoweringEventPlural"); }
        }
    }
}
