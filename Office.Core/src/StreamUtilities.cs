using System.IO;

namespace Office.Core
{
    public static class StreamUtilities
    {
        /// <summary>
        /// Fills the buffer with as many Read calls as it takes, since one call may return fewer
        /// bytes than asked for. It stops early only when the stream ends.
        /// </summary>
        public static void ReadFully(Stream stream, byte[] buffer)
        {
            int offset = 0, read;
            while (offset < buffer.Length && (read = stream.Read(buffer, offset, buffer.Length - offset)) > 0)
                offset += read;
        }
    }
}
