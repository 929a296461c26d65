using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace Zalvetor.Common.Services.Interfaces.Diagnostics
{
    /// <summary>
    /// A read-only stream that keeps the last blocks it read from the stream below, so reads
    /// that go back over them come from memory. How the caches of all such streams fare is
    /// counted for diagnostics: reads served from a cache or not, the bytes cached and the bytes
    /// read back from a cache, and per block size how many reads it served. ResetStats starts
    /// the counts again.
    /// </summary>
    public class CachedBufferedStream : Stream
    {
        public const int DefaultBlockSize = 64 * 1024;
        public const int DefaultBlockCount = 16;

        private static readonly object _statsSync = new object();
        private static long _cachedReadCount;
        private static long _nonCachedReadCount;
        private static long _bytesCached;
        private static long _bytesReadFromCache;
        private static readonly Dictionary<int, long> _cacheHits = new Dictionary<int, long>();

        private readonly Stream _baseStream;
        private readonly int _blockSize;
        private readonly int _blockCount;
        private readonly LinkedList<KeyValuePair<long, byte[]>> _blocks = new LinkedList<KeyValuePair<long, byte[]>>();
        private long _position;

        public CachedBufferedStream(Stream baseStream)
            : this(baseStream, DefaultBlockSize, DefaultBlockCount)
        {
        }

        public CachedBufferedStream(Stream baseStream, int blockSize, int blockCount)
        {
            if (baseStream == null)
            {
                throw new ArgumentNullException("baseStream");
            }
            if (blockSize <= 0)
            {
                throw new ArgumentOutOfRangeException("blockSize");
            }
            if (blockCount <= 0)
            {
                throw new ArgumentOutOfRangeException("blockCount");
            }
            _baseStream = baseStream;
            _blockSize = blockSize;
            _blockCount = blockCount;
        }

        #region Statistics

        public static long CachedReadCount
        {
            get { return Interlocked.Read(ref _cachedReadCount); }
        }

        public static long NonCachedReadCount
        {
            get { return Interlocked.Read(ref _nonCachedReadCount); }
        }

        public static long BytesCached
        {
            get { return Interlocked.Read(ref _bytesCached); }
        }

        public static long BytesReadFromCache
        {
            get { return Interlocked.Read(ref _bytesReadFromCache); }
        }

        /// <summary>
        /// "block size: reads served" for every block size that served a read; null before any.
        /// </summary>
        public static IEnumerable<string> CacheHitCount
        {
            get
            {
                lock (_statsSync)
                {
                    return _cacheHits.Count == 0 ? null : _cacheHits.OrderBy(h => h.Key).Select(h => string.Format("{0}: {1}", h.Key, h.Value)).ToList();
                }
            }
        }

        public static void ResetStats()
        {
            lock (_statsSync)
            {
                Interlocked.Exchange(ref _cachedReadCount, 0);
                Interlocked.Exchange(ref _nonCachedReadCount, 0);
                Interlocked.Exchange(ref _bytesCached, 0);
                Interlocked.Exchange(ref _bytesReadFromCache, 0);
                _cacheHits.Clear();
            }
        }

        #endregion

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return _baseStream.CanSeek; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override long Length
        {
            get { return _baseStream.Length; }
        }

        public override long Position
        {
            get { return _position; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _position = value;
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int total = 0;
            while (count > 0 && _position < Length)
            {
                long blockStart = _position / _blockSize * _blockSize;
                bool cached;
                var block = GetBlock(blockStart, out cached);
                int inBlock = (int)(_position - blockStart);
                int available = block.Length - inBlock;
                if (available <= 0)
                {
                    break;
                }
                int toCopy = Math.Min(available, count);
                Buffer.BlockCopy(block, inBlock, buffer, offset, toCopy);
                if (cached)
                {
                    Interlocked.Increment(ref _cachedReadCount);
                    Interlocked.Add(ref _bytesReadFromCache, toCopy);
                    lock (_statsSync)
                    {
                        long hits;
                        _cacheHits.TryGetValue(_blockSize, out hits);
                        _cacheHits[_blockSize] = hits + 1;
                    }
                }
                else
                {
                    Interlocked.Increment(ref _nonCachedReadCount);
                }
                _position += toCopy;
                offset += toCopy;
                count -= toCopy;
                total += toCopy;
            }
            return total;
        }

        private byte[] GetBlock(long blockStart, out bool cached)
        {
            for (var node = _blocks.First; node != null; node = node.Next)
            {
                if (node.Value.Key == blockStart)
                {
                    _blocks.Remove(node);
                    _blocks.AddFirst(node);
                    cached = true;
                    return node.Value.Value;
                }
            }

            cached = false;
            var data = new byte[(int)Math.Min(_blockSize, Length - blockStart)];
            _baseStream.Position = blockStart;
            int read = 0;
            while (read < data.Length)
            {
                int n = _baseStream.Read(data, read, data.Length - read);
                if (n <= 0)
                {
                    Array.Resize(ref data, read);
                    break;
                }
                read += n;
            }
            _blocks.AddFirst(new KeyValuePair<long, byte[]>(blockStart, data));
            Interlocked.Add(ref _bytesCached, data.Length);
            if (_blocks.Count > _blockCount)
            {
                _blocks.RemoveLast();
            }
            return data;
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
                    Position = Length + offset;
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

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _baseStream.Dispose();
                _blocks.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
