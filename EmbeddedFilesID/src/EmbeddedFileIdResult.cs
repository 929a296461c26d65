/*
 * Holds a match found in a stream: its start offset and length.
 */
namespace EmbeddedFilesID
{
    public struct EmbeddedFileIdResult
    {
        public long Offset;
        public long Length;

        public EmbeddedFileIdResult(long offset, long length)
        {
            Offset = offset;
            Length = length;
        }
    }
}
