using System;
using System.IO;

namespace Utils.Streams
{
    /// <summary>
    /// Wraps a stream so that each call runs under one lock, letting several threads use it.
    /// A seek followed by a read is two calls: callers that need both at once lock on this
    /// stream themselves, as Chunk does.
    /// </summary>
    public class SynchronizedStream : Stream
    {
        private readonly Stream _inner;
        private readonly object _sync = new object();

        public SynchronizedStream(Stream inner)
        {
            if (inner == null)
                throw new ArgumentNullException("inner");
            _inner = inner;
        }

        public override bool CanRead
        {
            get { lock (_sync) return _inner.CanRead; }
        }

        public override bool CanSeek
        {
            get { lock (_sync) return _inner.CanSeek; }
        }

        public override bool CanWrite
        {
            get { lock (_sync) return _inner.CanWrite; }
        }

        public override long Length
        {
            get { lock (_sync) return _inner.Length; }
        }

        public override long Position
        {
            get { lock (_sync) return _inner.Position; }
            set { lock (_sync) _inner.Position = value; }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            lock (_sync)
                return _inner.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            lock (_sync)
                _inner.Write(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            lock (_sync)
                return _inner.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            lock (_sync)
                _inner.SetLength(value);
        }

        public override void Flush()
        {
            lock (_sync)
                _inner.Flush();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (_sync)
                    _inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
