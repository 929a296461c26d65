/*
 * Shows an application-usage record for display. It uses a fixed pair of application-usage icons,
 * the record's name as the title and no subtitle, and looks up the singular and plural labels in
 * localized resources by key.
 */
using System.Drawing;
using Common.Resources;
using Data.Models.ApplicationModels;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( ApplicationUsage ) )]
    public class AppUsageVM : ModelVM<ApplicationUsage> {
        public AppUsageVM( ApplicationUsage content ) : base( content ) { }

        public override Bitmap ClassIcon {
            get { return Icons.application_usage_32; }
        }

        public override Bitmap Icon {
            get { return Icons.application_usage_16; }
        }

        public override string Title {
            // The title is Name.Value returned as is, so an empty or missing value gives an empty
            // title.
            get { return Content.Name.Value; }
        }

        public override string Subtitle {
            get { return ""; }
        }

        public override string Name {
            get { return ResourceService.GetString("DataModelsApplicationUsageSingle"); }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsApplicationUsagePlural"); }
        }
    }
}
