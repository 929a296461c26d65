namespace Utils.Streams
{
    /// <summary>
    /// A part of another chunk: offset is counted from the start of Source and the part must lie
    /// inside it.
    /// </summary>
    public class SubChunk : Chunk
    {
        public SubChunk(Chunk source, long offset, long length)
            : base(source.BaseStream, source.Offset + offset, length)
        {
            if (offset + length > source.Length)
                throw new System.ArgumentOutOfRangeException("length");
            Source = source;
        }

        public Chunk Source { get; private set; }
    }
}
