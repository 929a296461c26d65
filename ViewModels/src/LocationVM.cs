/*
 * Shows a location with its description as the title. The subtitle is its short-form address
 * followed by its position, and each part is included only when present.
 */
using System.Drawing;
using System.Text;
using Common.Resources;
using Data.Models.LocationModels;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( Location ) )]
    public class LocationVM : ModelVM<Location> {
        public LocationVM(Location content) : base(content) {
        }

        public override Bitmap Icon {
            get { return Icons.location_16; }
        }

        public override Bitmap ClassIcon {
            get { return Icons.location_32; }
        }

        public override string Title {
            get {
                if ( Content.Description.HasContent ) {
                    return Content.Description.Value;
                }
                // A location with no description gets an empty title, not a placeholder.
                return "";
            }
        }

        public override string Subtitle {
            get {
                var sb = new StringBuilder();

                if ( Content.Address.HasContent ) {
                    // The trailing space separates the address from the position. With no
                    // position, the subtitle ends in that space.
                    sb.AppendFormat( "{0} ", Content.Address.Value.ShortFormat );
                }

                if ( Content.Position.HasContent ) {
                    // The position is written in its own string form.
                    sb.AppendFormat( "{0}", Content.Position.Value );
                }

                return sb.ToString();
            }
        }

        public override string Name {
            get { return ResourceService.GetString("DataModelsLocationSingular"); }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsLocationPlural"); }
        }
    }
}
