/*
 * A codec that reports every stream as supported, yet ignores the stream and requested size,
 * returning a null thumbnail and an empty metadata object.
 */
using Data.Core;
using Plugins.Codecs;
using System.IO;
using System.Windows.Media.Imaging;

namespace Logic.Services.Media.Codecs
{
    [Codec("Fallback")]
    public class FallbackCodec : ICodec
    {
        public BitmapSource GetThumbnail(Stream data, int width, int height)
        {
            return null;
        }

        public MetaData GetMetaData(Stream data)
        {
            return new MetaData();
        }

        public bool IsSupported(Stream data)
        {
            return true;
        }
    }

}
