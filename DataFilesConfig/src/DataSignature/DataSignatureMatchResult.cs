/*
 * Pair of a long Offset and Length, settable only through the constructor; the parameterless
 * constructor leaves both at zero.
 */
namespace DataFilesConfig.DataSignature
{
    public class DataSignatureMatchResult
    {
        public DataSignatureMatchResult()
        {
        }

        public DataSignatureMatchResult(long offset, long length)
        {
            Offset = offset;
            Length = length;
        }

        public long Offset { get; private set; }

        public long Length { get; private set; }
    }
}
