/*
 * Builds the display text for an email. The icon depends on the mailbox folder through the
 * GetFolderIcon extension, the title names up to three parties, and the subtitle joins the subject
 * and the timestamp. Both texts are rebuilt from Content on every property read, so nothing is
 * cached between calls.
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
    [ViewModel ( typeof ( Email ) )]
    public class EmailVM : ModelVM<Email> {
        public EmailVM(Email content) : base(content) { }

        public override Bitmap Icon {
            // Inbox, Outbox, Sent and Drafts get icons of their own. Any other folder falls back
            // to SmallClassIcon, which is the mail_16 image below.
            get { return this.GetFolderIcon(Content.Folder.Value); }
        }

        public override Bitmap ClassIcon {
            get { return Icons.mail_32; }
        }

        public override Bitmap SmallClassIcon {
            get { return Icons.mail_16; }
        }

        private string GetParties() {
            var parties = new List<string>();

            // Recipients are listed only for outgoing folders, and the folder match is exact and
            // case-sensitive. Recipients whose Identifier is null are skipped.
            if ( Content.Folder.Value == "Sent" || Content.Folder.Value == "Outbox" || Content.Folder.Value == "Drafts" ) {
                parties.AddRange( Content.To.Where( sv => ( sv.Identifier.Value != null ) ).Select( sv => sv.ToString() ) );
                parties.AddRange( Content.Cc.Where( sv => ( sv.Identifier.Value != null ) ).Select( sv => sv.ToString() ) );
                parties.AddRange( Content.Bcc.Where( sv => ( sv.Identifier.Value != null ) ).Select( sv => sv.ToString() ) );
            } if ( Content.From.HasContent ) {
                // The sender is added in every folder, after any recipients, so for outgoing mail
                // it comes last.
                parties.Add( Content.From.Value.Identifier.Value );
            }

            // Only the first three names are joined. For example, five parties a to e give "a, b,
            // c...", and an empty list gives an empty title.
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
                // A missing subject is shown as a localized placeholder in parentheses. A
                // timestamp, when present, follows in parentheses, as in "Hello (timestamp)".
                // Without a timestamp the text ends in a space.
                if ( Content.Subject.HasContent ) {
                    sb.AppendFormat( "{0} ", Content.Subject.Value );
                } else {
                    sb.AppendFormat( "({0}) ", ResourceService.GetString( "ViewModelsEmailVMNoSubject" ) );
                }
                if ( Content.TimeStamp.HasContent ) {
                    sb.AppendFormat( "({0})", Content.TimeStamp.Value );
                }
                return sb.ToString();
            }
        }

        public override string Name {
            get { return ResourceService.GetString("DataModelsEmailSingle"); }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsEmailPlural"); }
        }
    }
}
