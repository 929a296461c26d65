/*
 * Holds helpers shared by the view models. One is an extension that maps a mail-style folder name
 * to a direction icon, used by the email and MMS view models. The other builds a one-pixel
 * transparent WPF image.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Resources;
using Data.ViewModels;
using ViewModels.Resources;

namespace ViewModels {
    static class Utilities {
        /// <summary>
        /// Folder names are matched exactly. Inbox, Outbox or Sent, and Drafts get their own icons,
        /// and anything else, including null, gets the view model's SmallClassIcon.
        /// </summary>
        internal static Bitmap GetFolderIcon(this IViewModel vm, string folder) {
            if ( folder == "Inbox" ) {
                return Icons.incoming_16;
            }
            if ( folder == "Outbox" || folder == "Sent" ) {
                return Icons.outgoing_16;
            }
            if ( folder == "Drafts" ) {
                return Icons.draft_16;
            }
            return vm.SmallClassIcon;
        }

        public static BitmapSource GetEmptySource() {
            int width = 1;             // dimensions of our image

            int height = 1;

            int stride = 16;

            // generate a blank pixel data array.
            var arr = new byte[height * stride];
            // The buffer is height times stride, which is 16 bytes, all zero, so the single pixel
            // takes palette entry 0, Transparent.
            var indexedClrs = new List<System.Windows.Media.Color>() { Colors.Transparent, Colors.Red, Colors.Blue, Colors.Green };
            var source = BitmapSource.Create(width, height,
    96, 96, PixelFormats.Indexed1,
    new BitmapPalette(indexedClrs),
    arr, stride);
            // Freezing makes the bitmap unchangeable, which lets WPF share it across threads.
            source.Freeze();
            return source;
        }
    }
}
