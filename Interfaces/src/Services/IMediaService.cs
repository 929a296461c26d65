using Data.Files;
using Plugins.Codecs;

namespace Interfaces.Services
{
    /// <summary>
    /// Finds the codec that reads a file node's media.
    /// </summary>
    public interface IMediaService
    {
        ICodec GetCodec(Node node);
    }
}
