/*
 * Shows a metadata field. Unlike the other view models here, it derives from AbstractViewModel and
 * reads plain string members rather than wrapped values. The icon and the subtitle both change
 * when the field is marked deleted.
 */
using System.Drawing;
using Common.Resources;
using Data.Core;
using Data.Files;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    [ViewModel(typeof(MetaDataField))]
    public class MetaDataFieldVM : AbstractViewModel<MetaDataField> {
        public MetaDataFieldVM(MetaDataField content) : base(content) {
        }

#region IViewModel Members

        public override string PluralName {
            get { return ResourceService.GetString("DataCoreMetaDataFieldPlural"); }
        }

        /// <summary>
        /// Only DeletedState.Deleted selects the delete icon, and every other state shows the
        /// normal one.
        /// </summary>
        public override Bitmap Icon  => Content.Deleted == DeletedState.Deleted ? Icons.device_delete_16 : Icons.device_16;

        public override Bitmap ClassIcon {
            get { return Icons.device_32; }
        }

        public override string Title  {
            get {
                // hGroup tracks a non-empty Name and hName a non-empty Value. Both together give
                // "Name: Value", either one alone gives that string, and neither gives the
                // localized unnamed label in parentheses.
                var hGroup = !string.IsNullOrEmpty ( Content.Name );
                var hName = !string.IsNullOrEmpty ( Content.Value );

                if ( hGroup ) {
                    if ( hName ) {
                        return $"{Content.Name}: {Content.Value}";
                    }
                }

                if ( hGroup ) {
                    return Content.Name;
                }

                if ( hName ) {
                    return Content.Value;
                }

                return $"({ResourceService.GetString("GlobalUnnamed")})";
            }
        }

        public override string Subtitle  {
            get {
                var group = Content.LocalizedGroup;
                var deleted = "";

                // The deleted marker starts with a space so it can follow the group text or stand
                // alone.
                if ( Content.Deleted == DeletedState.Deleted ) {
                    deleted = $" ({ResourceService.GetString("GlobalDeleted")})";
                }

                // With no group, the subtitle is just the marker, or empty when the field is not
                // deleted.
                if ( !string.IsNullOrEmpty ( group ) ) {
                    return
                        $"{ResourceService.GetString("GlobalGroup")}: '{group}'{deleted}"
                        ;
                }
                return deleted;
            }
        }
#endregion
    }
}
