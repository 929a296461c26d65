/*
 * Shows a stored password entry. The title joins the localized type name, the stored data and its
 * access group, and the subtitle names the account when there is one.
 */
using System.Drawing;
using Common.Resources;
using Data.Models;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( Password ) )]
    public class PasswordVM : ModelVM<Password> {
        public PasswordVM( Password content ) : base( content ) { }

        public override Bitmap ClassIcon {
            get { return Icons.password_32; }
        }

        public override Bitmap Icon {
            get { return Icons.password_16; }
        }

        public override string Title {
            // Uses the Name property, giving "<password label>: data (<access group label>:
            // group)".
            get { return $"{Name}: {Content.Data.Value} ({ResourceService.GetString("GlobalAccessGroup")}: {Content.AccessGroup.Value})"; }
        }

        public override string Subtitle {
            get {
                if ( Content.Account.HasContent ) {
                    return
                        $"{ResourceService.GetString("PasswordAccount")}: {Content.Account.Value}";
                }
                // Without an account, the subtitle is empty.
                return "";
            }
        }

        public override string Name {
            get { return ResourceService.GetString("DataModelsPasswordSingle"); }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsPasswordPlural"); }
        }
    }
}
