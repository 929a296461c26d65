using System.IO;

namespace Utils.Streams
{
    /// <summary>
    /// A chunk together with the stream it belongs to, e.g. the data range it was taken from.
    /// </summary>
    public class OwnedChunk : Chunk
    {
        public OwnedChunk(Chunk chunk, Stream owner)
            : base(chunk.BaseStream, chunk.Offset, chunk.Length)
        {
            Owner = owner;
        }

        public Stream Owner { get; private set; }
    }
}
