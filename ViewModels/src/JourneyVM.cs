/*
 * Shows a journey with its name, or a localized default, as the title. The subtitle is a short
 * route summary built by the static FormatWaypoints.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Common.Resources;
using Data.Models.LocationModels;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( Journey ) )]
    public class JourneyVM : ModelVM<Journey> {
        public JourneyVM(Journey content) : base(content) {}

        public override Bitmap Icon {
            get { return Icons.journey_16; }
        }

        public override Bitmap ClassIcon {
            get { return Icons.journey_32; }
        }

        public override string Title {
            get {
                // An unnamed journey falls back to the same localized singular label that Name
                // returns.
                if ( Content.Name.HasContent ) {
                    return Content.Name.Value;
                }
                return ResourceService.GetString("DataModelsJourneySingular");
            }
        }

        public override string Subtitle {
            get { return FormatWaypoints ( Content.WayPoints ); }
        }

        /// <summary>
        /// Public and static, so it can format any waypoint list, and a null list throws at Count.
        /// One waypoint gives just its position. Two give "(2 label) A -&gt; B". More give the
        /// count and then the first and last positions with "..." between them, as in "(5 label) A
        /// -&gt; ... -&gt; E".
        /// </summary>
        public static string FormatWaypoints( IList<Location> waypoints ) {
            var sb = new StringBuilder();

            if ( waypoints.Count == 0 ) {
                return "";
            }

            // The count prefix is written only when there are two or more waypoints.
            if ( waypoints.Count >= 2 ) {
                var wayp = ResourceService.GetString("JourneyWayPoints");
                sb.AppendFormat( "({0} {1}) ", waypoints.Count, wayp );
            }

            if ( waypoints.Count == 1 ) {
                sb.Append( waypoints[0].Position );
            }

            if ( waypoints.Count == 2 ) {
                sb.AppendFormat( "{0} -> {1}", waypoints[0].Position, waypoints[1].Position );
            }

            if ( waypoints.Count > 2 ) {
                sb.AppendFormat( "{0} -> ... -> {1}", waypoints.First().Position, waypoints.Last().Position );
            }
            return sb.ToString();
        }

        public override string Name {
            get { return ResourceService.GetString("DataModelsJourneySingular"); }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsJourneyPlural"); }
        }
    }
}
