/*
 * Builds the display text for an MMS message in the same way as the email view model. It gives a
 * folder-dependent icon, a title of up to three parties and a subtitle of subject and timestamp.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Common.Resources;
using Data.Models;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( MMS ) )]
    public class MmsVM : ModelVM<MMS> {
        public MmsVM(MMS content) : base(content) { }

        public override Bitmap ClassIcon {
            get { return Icons.mms_32; }
        }

        public override Bitmap SmallClassIcon {
            get { return Icons.mms_16; }
        }

        public override Bitmap Icon {
            // Unknown folders fall back to SmallClassIcon, which is the mms_16 image.
            get { return this.GetFolderIcon(Content.Folder.Value); }
        }

        private string GetParties() {
            var parties = new List<string>();

            // To, Cc and Bcc are collected only for Sent, Outbox and Drafts, matched by exact
            // string. Entries with a null Identifier are skipped.
            if ( Content.Folder.Value == "Sent" || Content.Folder.Value == "Outbox" || Content.Folder.Value == "Drafts" ) {
                parties.AddRange( Content.To.Where( sv => ( sv.Identifier.Value != null ) ).Select( sv => sv.ToString() ) );
                parties.AddRange( Content.Cc.Where( sv => ( sv.Identifier.Value != null ) ).Select( sv => sv.ToString() ) );
                parties.AddRange( Content.Bcc.Where( sv => (sv.Identifier.Value != null) ).Select( sv => sv.ToString() ) );
            } if ( Content.From.HasContent) {
                // The sender's identifier is appended after any recipients, in every folder.
                parties.Add( Content.From.Value.Identifier.Value );
            }

            // At most three names are shown, so four parties a, b, c and d give "a, b, c...".
            var partiesSB = new StringBuilder ( string.Join ( ", ", parties.Take ( 3 ).ToArray () ) );

            if ( parties.Count > 3 ) {
                partiesSB.Append ( "..." );
            }

            return partiesSB.ToString();
        }

        public override string Title {
            get { return GetParties(); }
        }


        public override string Subtitle {
            get {
                var sb = new StringBuilder();
                if ( Content.Subject.HasContent ) {
                    sb.AppendFormat( "{0} ", Content.Subject.Value );
                } else {
                    // Uses the email view model's resource key, so both message kinds show the
                    // same no-subject text.
                    sb.AppendFormat( "({0}) ", ResourceService.GetString( "ViewModelsEmailVMNoSubject" ) );
                }
                if ( Content.TimeStamp.HasContent ) {
                    sb.AppendFormat( "({0})", Content.TimeStamp.Value );
                }
                return sb.ToString();
            }
        }

        public override string Name {
            get { return ResourceService.GetString("DataModelsMMSSingle"); }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsMMSPlural"); }
        }
    }
}
