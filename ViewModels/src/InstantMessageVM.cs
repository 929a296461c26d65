/*
 * Supplies fixed instant-message icons and a localized plural label. Title, subtitle and singular
 * name are not overridden here, so they come from the ModelVM base class.
 */
using System.Drawing;
using Common.Resources;
using Data.Models;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( InstantMessage ) )]
    public class InstantMessageVM : ModelVM<InstantMessage> {
        public InstantMessageVM( InstantMessage content ) : base( content ) { }

        public override Bitmap Icon {
            get { return Icons.instant_message_16; }
        }

        public override Bitmap ClassIcon {
            get { return Icons.instant_message_32; }
        }

        /// <summary>
        /// The plural label is looked up by its resource key on every read.
        /// </summary>
        public override string PluralName {
            get { return ResourceService.GetString("DataModelsInstantMessagePlural"); }
        }
    }
}
