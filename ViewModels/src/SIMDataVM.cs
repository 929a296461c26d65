/*
 * Shows one SIM data entry as its name followed by its value in double quotes. The subtitle is
 * empty and the SIM icons are fixed.
 */
using System.Drawing;
using Common.Resources;
using Data.Models.TelephonyModels;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( SIMData ) )]
    public class SIMDataVM : ModelVM<SIMData> {
        public SIMDataVM(SIMData content) : base(content) {}

        public override Bitmap ClassIcon {
            get { return Icons.sim_info_32; }
        }

        public override Bitmap Icon {
            get { return Icons.sim_info_16; }
        }

        public override string Title {
            // For name n and value v, the title is n: "v", and the escaped quotes are part of the
            // output.
            get { return $"{Content.Name.Value}: \"{Content.Value.Value}\""; }
        }

        public override string Subtitle {
            get { return ""; }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsSIMDataPlural"); }
        }
    }
}
