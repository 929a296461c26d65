// Stand-in, written for this project, for the word-processing library's pictures: an image placed in a
// paragraph, with its size in points and an optional link.
using System.Drawing.Imaging;
using System.IO;

namespace Aspose.Words.Drawing
{
    public enum HorizontalAlignment
    {
        None,
        Center
    }

    public enum VerticalAlignment
    {
        None,
        Center
    }

    /// <summary>The size of the image itself, in points at its own resolution.</summary>
    public class ImageSize
    {
        internal ImageSize(double widthPoints, double heightPoints)
        {
            WidthPoints = widthPoints;
            HeightPoints = heightPoints;
        }

        public double WidthPoints { get; private set; }
        public double HeightPoints { get; private set; }
    }

    public class ImageData
    {
        internal ImageData(byte[] bytes, string contentType, ImageSize imageSize)
        {
            Bytes = bytes;
            ContentType = contentType;
            ImageSize = imageSize;
            Borders = new BorderCollection();
            Borders.ClearFormatting();
        }

        internal byte[] Bytes { get; private set; }
        internal string ContentType { get; private set; }
        public ImageSize ImageSize { get; private set; }
        /// <summary>The picture's outline; only a width above 0 draws one.</summary>
        public BorderCollection Borders { get; private set; }
    }

    /// <summary>
    /// A picture in line with the text. Being in line, it has no position of its own on the page:
    /// HorizontalAlignment, VerticalAlignment and AllowOverlap, which place floating pictures, are kept
    /// but not written.
    /// </summary>
    public class Shape : Node
    {
        internal Shape(Document document, ImageData imageData)
            : base(document)
        {
            ImageData = imageData;
            Width = imageData.ImageSize.WidthPoints;
            Height = imageData.ImageSize.HeightPoints;
        }

        public ImageData ImageData { get; private set; }
        /// <summary>The size shown, in points; the image's own size at first.</summary>
        public double Width { get; set; }
        public double Height { get; set; }
        /// <summary>Where a click on the picture leads: a URL, or "#name" for a bookmark.</summary>
        public string HRef { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public bool AllowOverlap { get; set; }

        /// <summary>
        /// Reads the image for its size. Formats a word processor shows (PNG, JPEG, GIF, BMP) are kept as
        /// they are; any other that System.Drawing reads is stored as PNG.
        /// </summary>
        internal static Shape FromBytes(Document document, byte[] bytes)
        {
            using (var image = System.Drawing.Image.FromStream(new MemoryStream(bytes)))
            {
                var dpiX = image.HorizontalResolution > 0 ? image.HorizontalResolution : 96;
                var dpiY = image.VerticalResolution > 0 ? image.VerticalResolution : 96;
                var size = new ImageSize(image.Width * 72.0 / dpiX, image.Height * 72.0 / dpiY);
                string contentType = null;
                if (image.RawFormat.Equals(ImageFormat.Png))
                {
                    contentType = "image/png";
                }
                else if (image.RawFormat.Equals(ImageFormat.Jpeg))
                {
                    contentType = "image/jpeg";
                }
                else if (image.RawFormat.Equals(ImageFormat.Gif))
                {
                    contentType = "image/gif";
                }
                else if (image.RawFormat.Equals(ImageFormat.Bmp))
                {
                    contentType = "image/bmp";
                }
                if (contentType == null)
                {
                    var png = new MemoryStream();
                    image.Save(png, ImageFormat.Png);
                    bytes = png.ToArray();
                    contentType = "image/png";
                }
                return new Shape(document, new ImageData(bytes, contentType, size));
            }
        }

        internal override Node Clone(bool deep)
        {
            return new Shape(Document, ImageData)
            {
                Width = Width,
                Height = Height,
                HRef = HRef,
                HorizontalAlignment = HorizontalAlignment,
                VerticalAlignment = VerticalAlignment,
                AllowOverlap = AllowOverlap
            };
        }
    }
}
