using System;
using System.IO;

namespace Utils.Streams
{
    public static class StreamUtil
    {
        private const int CopyBufferSize = 81920;

        /// <summary>
        /// Copies the whole source into destination: a seekable source is read from its start,
        /// any other from where it stands, in both cases to its end.
        /// </summary>
        public static void CopyToStream(this Stream source, Stream destination)
        {
            if (source.CanSeek)
                source.Position = 0;

            var buffer = new byte[CopyBufferSize];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
                destination.Write(buffer, 0, read);
        }

        /// <summary>
        /// Reads up to count bytes from the current position; the array is shorter when the
        /// stream ends first.
        /// </summary>
        public static byte[] ReadBytes(this Stream stream, long count)
        {
            var bytes = new byte[Math.Max(0, count)];
            int total = 0;
            while (total < bytes.Length)
            {
                int read = stream.Read(bytes, total, bytes.Length - total);
                if (read <= 0)
                    break;
                total += read;
            }

            if (total < bytes.Length)
                Array.Resize(ref bytes, total);
            return bytes;
        }

        /// <summary>
        /// Up to length bytes from offset; the stream is left after them.
        /// </summary>
        public static byte[] ReadBytes(Stream stream, long offset, long length)
        {
            stream.Position = offset;
            return stream.ReadBytes(length);
        }

        /// <summary>
        /// Writes the whole stream to the file at path, replacing any file there.
        /// </summary>
        public static void SaveStreamData(Stream data, string path)
        {
            using (var file = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read))
                data.CopyToStream(file);
        }
    }
}
