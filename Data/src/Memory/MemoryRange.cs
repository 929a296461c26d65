using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Data.Store;
using Utils.Collections;
using Utils.Streams;

namespace Data.Memory
{
    /// <summary>
    /// A read-only stream over chunks of other streams: a file's data over the extraction image,
    /// a field's value over the file's data, and so on. A range whose chunks lie in another range
    /// is that range's user; while PrepareForHighlights is on, every range registers with the
    /// ranges it uses, so a range can tell which ranges read which of its bytes.
    /// </summary>
    public class MemoryRange : ChunkStream
    {
        private readonly List<MemoryRange> _users = new List<MemoryRange>();

        public MemoryRange(IEnumerable<Chunk> chunks)
            : base(chunks ?? Enumerable.Empty<Chunk>())
        {
            Unique = Guid.NewGuid();

            if (PrepareForHighlights)
            {
                foreach (var used in UsedRanges())
                {
                    used.AddUser(this);
                }
            }
        }

        public MemoryRange(Chunk chunk)
            : this(new[] { chunk })
        {
        }

        /// <summary>
        /// Whether new ranges register with the ranges they read from (see GetUsers).
        /// </summary>
        public static bool PrepareForHighlights { get; set; }

        /// <summary>
        /// Raised by MemoryRangeUsed, when a model starts to use a range.
        /// </summary>
        public static event MRUsedEventHandler MrUsedEvent;

        /// <summary>
        /// What the range belongs to: the node whose data it is, the field whose value it holds...
        /// </summary>
        public object Owner { get; set; }

        /// <summary>
        /// Set by the store's MemoryRangeCollection while the range is in it.
        /// </summary>
        public DataStore DataStore { get; internal set; }

        /// <summary>
        /// Tells ranges apart: every range has its own.
        /// </summary>
        public Guid Unique { get; private set; }

        public int ChunkCount
        {
            get { return Chunks.Count; }
        }

        public double LengthMB
        {
            get { return Length / (1024.0 * 1024.0); }
        }

        public bool IsDisposed { get; private set; }

        public void MemoryRangeUsed()
        {
            var handler = MrUsedEvent;
            if (handler != null)
                handler(this);
        }

        /// <summary>
        /// A range over length bytes of this one, from offset; its chunk lies in this range, so
        /// it is one of this range's users.
        /// </summary>
        public MemoryRange GetSubRange(long offset, long length)
        {
            return new MemoryRange(new Chunk(this, offset, length));
        }

        /// <summary>
        /// The name shown for the range: the owner's name where the owner has one.
        /// </summary>
        public virtual string GetName()
        {
            var node = Owner as Files.Node;
            if (node != null)
                return node.AbsolutePath;

            var field = Owner as Fields.IField;
            if (field != null && field.Owner != null)
            {
                var fieldName = field.Owner.GetFieldName(field);
                return fieldName == null ? field.Owner.GetType().Name : string.Format("{0}.{1}", field.Owner.GetType().Name, fieldName);
            }

            var range = Owner as MemoryRange;
            if (range != null)
                return range.GetName();

            return Owner != null ? Owner.ToString() : string.Empty;
        }

        #region Users

        private IEnumerable<MemoryRange> UsedRanges()
        {
            return Chunks.Select(c => c.BaseStream).OfType<MemoryRange>().Distinct();
        }

        private void AddUser(MemoryRange user)
        {
            lock (_users)
            {
                if (!_users.Contains(user))
                    _users.Add(user);
            }
        }

        private void RemoveUser(MemoryRange user)
        {
            lock (_users)
            {
                _users.Remove(user);
            }
        }

        private List<MemoryRange> CopyUsers()
        {
            lock (_users)
            {
                return new List<MemoryRange>(_users);
            }
        }

        /// <summary>
        /// The ranges that have a chunk in [start, end) of this range.
        /// </summary>
        public IEnumerable<MemoryRange> GetUsers(long start, long end)
        {
            return GetUsingChunks(start, end, false).Select(p => p.A).Distinct();
        }

        /// <summary>
        /// Each user's chunk that falls in [start, end), placed in this range (the chunk's offset
        /// is counted from the start of this range). With recursive, the users of the users are
        /// followed too, their chunks mapped down onto this range.
        /// </summary>
        public IEnumerable<Pair<MemoryRange, Chunk>> GetUsingChunks(long start, long end, bool recursive = true)
        {
            var result = new List<Pair<MemoryRange, Chunk>>();
            var visited = new HashSet<MemoryRange>();
            CollectUsingChunks(this, start, end, recursive, result, visited);
            return result;
        }

        private void CollectUsingChunks(MemoryRange current, long start, long end, bool recursive, List<Pair<MemoryRange, Chunk>> result, HashSet<MemoryRange> visited)
        {
            foreach (var user in current.CopyUsers())
            {
                if (!visited.Add(user))
                    continue;

                foreach (var chunk in user.Chunks)
                {
                    if (chunk.BaseStream == current)
                    {
                        foreach (var piece in current.MapTo(this, chunk.Offset, chunk.Length))
                        {
                            long from = Math.Max(piece.Offset, start);
                            long to = Math.Min(piece.Offset + piece.Length, end);
                            if (from < to)
                                result.Add(new Pair<MemoryRange, Chunk>(user, new Chunk(this, from, to - from)));
                        }
                    }
                }

                if (recursive)
                    CollectUsingChunks(user, start, end, true, result, visited);
            }
        }

        /// <summary>
        /// The pieces of target that hold the bytes [offset, offset + length) of this range;
        /// nothing when this range does not read from target.
        /// </summary>
        private IEnumerable<Chunk> MapTo(MemoryRange target, long offset, long length)
        {
            if (target == this)
            {
                yield return new Chunk(this, offset, length);
                yield break;
            }

            for (int i = 0; i < Chunks.Count; i++)
            {
                var chunk = Chunks[i];
                long from = Math.Max(offset, ChunkStart(i));
                long to = Math.Min(offset + length, ChunkStart(i) + chunk.Length);
                if (from >= to)
                    continue;

                var baseRange = chunk.BaseStream as MemoryRange;
                if (baseRange == null)
                    continue;

                foreach (var piece in baseRange.MapTo(target, chunk.Offset + from - ChunkStart(i), to - from))
                    yield return piece;
            }
        }

        /// <summary>
        /// The places in root streams that hold [offset, offset + length) of this range, each with
        /// its position in this range.
        /// </summary>
        private IEnumerable<Tuple<Stream, long, long, long>> RootPieces(long offset, long length)
        {
            for (int i = 0; i < Chunks.Count; i++)
            {
                var chunk = Chunks[i];
                long from = Math.Max(offset, ChunkStart(i));
                long to = Math.Min(offset + length, ChunkStart(i) + chunk.Length);
                if (from >= to)
                    continue;

                long baseOffset = chunk.Offset + from - ChunkStart(i);
                var baseRange = chunk.BaseStream as MemoryRange;
                if (baseRange == null)
                {
                    yield return Tuple.Create(chunk.BaseStream, baseOffset, to - from, from);
                    continue;
                }

                foreach (var piece in baseRange.RootPieces(baseOffset, to - from))
                    yield return Tuple.Create(piece.Item1, piece.Item2, piece.Item3, from + piece.Item4 - baseOffset);
            }
        }

        /// <summary>
        /// This range's chunks as places in target: for every chunk, the pieces of target that hold
        /// the same bytes, as chunks over target that keep the chunk's owner (this range for a
        /// chunk that has none).
        /// </summary>
        public IEnumerable<Chunk> GetHighlights(MemoryRange target)
        {
            var targetPieces = target.RootPieces(0, target.Length).ToList();

            for (int i = 0; i < Chunks.Count; i++)
            {
                var chunk = Chunks[i];
                var owned = chunk as OwnedChunk;
                var owner = owned != null ? owned.Owner : this;

                foreach (var piece in RootPieces(ChunkStart(i), chunk.Length))
                {
                    foreach (var targetPiece in targetPieces)
                    {
                        if (targetPiece.Item1 != piece.Item1)
                            continue;

                        long from = Math.Max(piece.Item2, targetPiece.Item2);
                        long to = Math.Min(piece.Item2 + piece.Item3, targetPiece.Item2 + targetPiece.Item3);
                        if (from >= to)
                            continue;

                        long position = targetPiece.Item4 + from - targetPiece.Item2;
                        yield return new OwnedChunk(new Chunk(target, position, to - from), owner);
                    }
                }
            }
        }

        #endregion

        #region Python

        /// <summary>
        /// Python's file.read: count bytes (all that are left when negative) from the position, one
        /// character per byte.
        /// </summary>
        public string read(long count = -1)
        {
            if (count < 0)
                count = Math.Max(0, Length - Position);

            var bytes = this.ReadBytes(count);
            var builder = new StringBuilder(bytes.Length);
            foreach (var b in bytes)
                builder.Append((char)b);
            return builder.ToString();
        }

        /// <summary>
        /// Python's file.seek: whence 0 counts from the start, 1 from the position, 2 from the end.
        /// </summary>
        public long seek(long offset, int whence = 0)
        {
            return Seek(offset, whence == 1 ? SeekOrigin.Current : whence == 2 ? SeekOrigin.End : SeekOrigin.Begin);
        }

        public long tell()
        {
            return Position;
        }

        public string __repr__()
        {
            return ToString();
        }

        #endregion

        public override string ToString()
        {
            return string.Format("MemoryRange '{0}' ({1} bytes in {2} {3})", GetName(), Length, ChunkCount, ChunkCount == 1 ? "chunk" : "chunks");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                IsDisposed = true;
                foreach (var used in UsedRanges())
                {
                    used.RemoveUser(this);
                }
            }
            base.Dispose(disposing);
        }
    }
}
