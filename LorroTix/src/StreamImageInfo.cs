using System;
using System.IO;

namespace LorroTix
{
    /// <summary>
    /// An image read from a stream; the stream stays open for whoever decodes it.
    /// </summary>
    public class StreamImageInfo : ImageInfo
    {
        public StreamImageInfo(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}
