using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Utils.Streams
{
    /// <summary>
    /// A read-only, seekable stream made of its chunks laid end to end. Disposing it leaves the
    /// chunks' base streams open, since other streams may share them.
    /// </summary>
    public class ChunkStream : Stream
    {
        private readonly List<Chunk> _chunks;
        private readonly long[] _starts;
        private readonly long _length;
        private long _position;

        public ChunkStream(IEnumerable<Chunk> chunks)
        {
            _chunks = chunks.ToList();
            _starts = new long[_chunks.Count];
            for (int i = 0; i < _chunks.Count; i++)
            {
                _starts[i] = _length;
                _length += _chunks[i].Length;
            }
        }

        public IList<Chunk> Chunks
        {
            get { return _chunks.AsReadOnly(); }
        }

        /// <summary>
        /// Where the chunk at index begins in this stream.
        /// </summary>
        protected long ChunkStart(int index)
        {
            return _starts[index];
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override long Length
        {
            get { return _length; }
        }

        public override long Position
        {
            get { return _position; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("value");
                _position = value;
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int total = 0;
            while (total < count && _position < _length)
            {
                // The last chunk starting at or before the position; empty chunks are passed over.
                int index = Array.BinarySearch(_starts, _position);
                if (index < 0)
                    index = ~index - 1;
                while (index < _chunks.Count - 1 && _starts[index + 1] <= _position)
                    index++;

                int read = _chunks[index].Read(_position - _starts[index], buffer, offset + total, count - total);
                if (read <= 0)
                    break;
                total += read;
                _position += read;
            }
            return total;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            switch (origin)
            {
                case SeekOrigin.Begin:
                    Position = offset;
                    break;
                case SeekOrigin.Current:
                    Position = _position + offset;
                    break;
                default:
                    Position = _length + offset;
                    break;
            }
            return _position;
        }

        public override void Flush()
        {
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }
    }
}
