/*
 * Shows a voicemail with a title that names the caller when known. The subtitle lists the
 * timestamp and the duration, each with a localized label and each only when the record has it.
 */
using System.Drawing;
using System.Text;
using Common.Resources;
using Data.Models.TelephonyModels;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( Voicemail ) )]
    public class VoicemailVM : ModelVM<Voicemail> {
        public VoicemailVM(Voicemail content) : base(content) {}

        public override Bitmap ClassIcon {
            get { return Icons.voicemail_32; }
        }

        public override Bitmap Icon {
            get { return Icons.voicemail_16; }
        }

        public override string Title {
            get {
                // With a sender, the title is "<voicemail label> <from label>: sender". Without
                // one, it is just the Name label.
                if ( Content.From.HasContent ) {
                    return
                        $"{Name} {ResourceService.GetString("GlobalFrom")}: {Content.From.Value}";
                }
                return Name;
            }
        }

        public override string Subtitle {
            get {
                var sb = new StringBuilder();
                if ( Content.Timestamp.HasContent ) {
                    sb.AppendFormat( "{0}: {1}", ResourceService.GetString( "GlobalTimestamp" ),
                                     Content.Timestamp.Value );
                    // The separator is written only when both parts exist, so the subtitle never
                    // starts or ends with a comma.
                    if ( Content.Duration.HasContent ) {
                        sb.Append( ", " );
                    }
                }
                if ( Content.Duration.HasContent ) {
                    // With both parts present the result is "Timestamp: t, Duration: d", and with
                    // neither it is empty.
                    sb.AppendFormat( "{0}: {1}", ResourceService.GetString( "GlobalDuration" ),
                                     Content.Duration.Value );
                }
                return sb.ToString();
            }
        }

        public override string Name {
            get { return ResourceService.GetString("DataModelsVoicemailSingle"); }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsVoicemailPlural"); }
        }
    }
}
