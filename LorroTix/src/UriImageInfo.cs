using System;

namespace LorroTix
{
    /// <summary>
    /// An image found at a URI, such as a pack URI of a resource or a file path.
    /// </summary>
    public class UriImageInfo : ImageInfo
    {
        public UriImageInfo(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            Uri = uri;
        }

        /// <summary>
        /// The text may be absolute or relative.
        /// </summary>
        public UriImageInfo(string uri)
            : this(new Uri(uri, UriKind.RelativeOrAbsolute))
        {
        }

        public Uri Uri { get; private set; }
    }
}
