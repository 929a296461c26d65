using System;
using System.IO;

namespace Utils.Streams
{
    /// <summary>
    /// A stretch of Length bytes of BaseStream, starting at Offset. Several chunks, read from
    /// several threads, may share one base stream: each read seeks and reads under a lock on
    /// the base stream.
    /// </summary>
    public class Chunk
    {
        public Chunk(Stream baseStream, long offset, long length)
        {
            if (baseStream == null)
                throw new ArgumentNullException("baseStream");
            if (offset < 0)
                throw new ArgumentOutOfRangeException("offset");
            if (length < 0)
                throw new ArgumentOutOfRangeException("length");

            BaseStream = baseStream;
            Offset = offset;
            Length = length;
        }

        public Stream BaseStream { get; private set; }

        public long Offset { get; private set; }

        public long Length { get; private set; }

        /// <summary>
        /// Reads up to count bytes from position (counted from the start of the chunk), never past
        /// the chunk's end; returns how many were read.
        /// </summary>
        public int Read(long position, byte[] buffer, int offset, int count)
        {
            if (position < 0 || position >= Length || count <= 0)
                return 0;

            int wanted = (int)Math.Min(count, Length - position);
            lock (BaseStream)
            {
                BaseStream.Position = Offset + position;
                int total = 0;
                while (total < wanted)
                {
                    int read = BaseStream.Read(buffer, offset + total, wanted - total);
                    if (read <= 0)
                        break;
                    total += read;
                }
                return total;
            }
        }

        public override string ToString()
        {
            return string.Format("Chunk [{0}, {1}) of {2}", Offset, Offset + Length, BaseStream);
        }
    }
}
