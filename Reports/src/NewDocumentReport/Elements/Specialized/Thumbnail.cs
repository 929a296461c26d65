/*
 * Shows an image as a file link: the Image is wrapped in an ExternalReference with the file-link
 * flag set, and the url becomes both its Url and its AbsolutePath. Source keeps the bitmap.
 */
using System.Drawing;
using Reports.NewDocumentReport.Elements.Content;

namespace Reports.NewDocumentReport.Elements.Specialized {
    public class Thumbnail : ContentElement {
        public Bitmap Source { get; private set; }

        public Thumbnail(Image image, string url) : base(GetContent(image, url)) {
            Source = image.Source;
        }
        public Thumbnail(Bitmap source, string id, int width, int height, string url) : this(new Image(source, id, width, height), url) {
            Source = source;
        }

        private static IElement GetContent(Image content, string url) {
            return new ExternalReference(content, url, true);
        }
    }
}
