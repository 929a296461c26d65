/*
 * Shows a user account by its username, with an empty subtitle, fixed account icons and localized
 * singular and plural labels.
 */
using System.Drawing;
using Common.Resources;
using Data.Models.ContactModels;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel ( typeof ( UserAccount ) )]
    public class UserAccountVM : ModelVM<UserAccount> {
        public UserAccountVM(UserAccount content) : base(content) {}

        public override Bitmap ClassIcon {
            get { return Icons.useraccount32; }
        }

        public override Bitmap Icon {
            get { return Icons.useraccount16; }
        }

        public override string Title {
            // The title is the raw username value, and no placeholder is substituted when it has
            // no content.
            get { return Content.Username.Value; }
        }

        public override string Subtitle {
            // The empty subtitle leaves the username as the only text.
            get { return ""; }
        }
        public override string Name {
            get { return ResourceService.GetString("DataModelsUserAccountSingle"); }
        }

        public override string PluralName {
            get { return ResourceService.GetString("DataModelsUserAccountPlural"); }
        }
    }
}
