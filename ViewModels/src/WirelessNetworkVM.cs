/*
 * Shows a wireless network. The title is the localized type name plus the quoted SSID when known,
 * and the subtitle lists the BSSID and the last connection time when present.
 */
using System.Drawing;
using System.Text;
using Common.Resources;
using Data.Models;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( WirelessNetwork ) )]
    public class WirelessNetworkVM : ModelVM<WirelessNetwork> {
        public WirelessNetworkVM(WirelessNetwork content) : base(content) {}

        public override Bitmap ClassIcon {
            get { return Icons.wireless_network_32; }
        }

        public override Bitmap Icon {
            get { return Icons.wireless_network_16; }
        }

        public override string Title {
            get {
                if ( Content.SSId.HasContent ) {
                    // For SSID s, the title is "<network label>: "s"". Without an SSID, it is only
                    // the label.
                    return $"{Name}: \"{Content.SSId.Value}\"";
                }
                return Name;
            }
        }

        public override string Subtitle {
            get {
                var sb = new StringBuilder();
                if ( Content.BSSId.HasContent ) {
                    // The "BSSId" label is literal text, not a localized resource.
                    sb.AppendFormat( "BSSId: {0}", Content.BSSId.Value );
                    // The comma is added only when the last-connection part will follow, so no
                    // trailing separator is left.
                    if ( Content.LastConnection.HasContent ) {
                        sb.Append( ", " );
                    }
                }
                if ( Content.LastConnection.HasContent ) {
                    sb.AppendFormat(
                        "{0}: {1}",
                        ResourceService.GetString("WirelessNetworkLastConnection"),
                        Content.LastConnection.Value );
                }
                return sb.ToString();
            }
        }

        public override string Name {
            get { return ResourceService.GetString("DataModelsWirelessNetworkSingle"); }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsWirelessNetworkPlural"); }
        }
    }
}
