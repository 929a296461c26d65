/*
 * Defines codec plugins: an attribute giving a name plus free-form tags, a contract to test a
 * stream for support and read its thumbnail and metadata, and a subinterface that adds full image
 * decoding.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;
using Data.Core;

namespace Plugins.Codecs
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class CodecAttribute : PluginAttribute
    {
        public CodecAttribute (string name, params string[] tags) : base(name) 
        {
            this.Tags = tags;
        }

        public string[] Tags {get; set;}
    }
    
    public interface ICodec : IPlugin
    {
        BitmapSource GetThumbnail (Stream data, int width, int height);
        MetaData GetMetaData (Stream data);
        bool IsSupported(Stream data);
    }

    public interface IImageCodec : ICodec 
    {
        BitmapSource GetImage(Stream data);
    }

}
