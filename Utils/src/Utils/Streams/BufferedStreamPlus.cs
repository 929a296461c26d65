using System;
using System.IO;

namespace Utils.Streams
{
    /// <summary>
    /// A read-only, seekable buffer over another stream: many small reads and seeks near each
    /// other cost one read of the inner stream per buffer. Seeking inside the buffered window
    /// keeps the buffer. Disposing leaves the inner stream open.
    /// </summary>
    public class BufferedStreamPlus : Stream
    {
        private const int DefaultBufferSize = 64 * 1024;

        private readonly Stream _inner;
        private readonly byte[] _buffer;
        private long _bufferStart;
        private int _bufferCount;
        private long _position;

        /// <param name="buffer">The buffer to use; null gives a new one of 64 KiB.</param>
        public BufferedStreamPlus(Stream inner, byte[] buffer)
        {
            if (inner == null)
                throw new ArgumentNullException("inner");
            _inner = inner;
            _buffer = buffer != null && buffer.Length > 0 ? buffer : new byte[DefaultBufferSize];
            _position = inner.Position;
        }

        public BufferedStreamPlus(Stream inner, int bufferSize)
            : this(inner, new byte[Math.Max(1, bufferSize)])
        {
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
            get { return _inner.Length; }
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
            while (total < count)
            {
                if (_position < _bufferStart || _position >= _bufferStart + _bufferCount)
                {
                    // A request at least one buffer long goes straight to the inner stream.
                    if (count - total >= _buffer.Length)
                    {
                        _inner.Position = _position;
                        int direct = _inner.Read(buffer, offset + total, count - total);
                        if (direct <= 0)
                            break;
                        total += direct;
                        _position += direct;
                        continue;
                    }

                    if (!Fill())
                        break;
                }

                int available = (int)(_bufferStart + _bufferCount - _position);
                int n = Math.Min(available, count - total);
                Buffer.BlockCopy(_buffer, (int)(_position - _bufferStart), buffer, offset + total, n);
                total += n;
                _position += n;
            }
            return total;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            Position = (origin == SeekOrigin.Begin ? 0 : origin == SeekOrigin.Current ? _position : Length) + offset;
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

        private bool Fill()
        {
            _inner.Position = _position;
            _bufferStart = _position;
            _bufferCount = 0;
            while (_bufferCount < _buffer.Length)
            {
                int read = _inner.Read(_buffer, _bufferCount, _buffer.Length - _bufferCount);
                if (read <= 0)
                    break;
                _bufferCount += read;
            }
            return _bufferCount > 0;
        }
    }
}
