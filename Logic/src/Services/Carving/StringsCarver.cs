using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Data;
using Data.Memory;
using Data.Models;
using Data.Store;

namespace Logic.Services.Carving
{
    /// <summary>
    /// Carves the printable ASCII strings of at least MinLength characters out of memory ranges
    /// into the project's carved strings, each with its place in the range. Carving a range again
    /// replaces the strings carved from it before.
    /// </summary>
    public class StringsCarver
    {
        public const int MinLength = 6;

        private const int BufferSize = 1 << 20;

        private readonly ProjectState _projectState;
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        internal StringsCarver(ProjectState projectState)
        {
            _projectState = projectState;
        }

        public void Cancel()
        {
            _cancellation.Cancel();
        }

        /// <summary>
        /// Starts carving, on a worker thread, the memory ranges whose Unique ids are given joined
        /// by semicolons. When it ends, the carver leaves CarvingService. Closing the project
        /// cancels it.
        /// </summary>
        public void Run(string memoryRangeIds)
        {
            var dataStore = _projectState.DataStore;
            var ranges = FindRanges(dataStore, memoryRangeIds);
            CarvingService.Run(_projectState, _cancellation.Token, "Strings carver", token =>
            {
                foreach (var range in ranges)
                {
                    Carve(dataStore, range, token);
                }
            }, () => CarvingService.RemoveCarver(_projectState, this));
        }

        /// <summary>
        /// The project's memory ranges, at any depth, named by the ids.
        /// </summary>
        internal static IList<MemoryNode> FindRanges(DataStore dataStore, string memoryRangeIds)
        {
            var ids = new HashSet<Guid>();
            foreach (var part in (memoryRangeIds ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Guid id;
                if (Guid.TryParse(part.Trim(), out id))
                {
                    ids.Add(id);
                }
            }

            var found = new List<MemoryNode>();
            var pending = new Stack<MemoryNode>(dataStore.MemoryRanges);
            while (pending.Count > 0)
            {
                var node = pending.Pop();
                if (ids.Contains(node.Unique))
                {
                    found.Add(node);
                }
                foreach (var child in node.Children)
                {
                    pending.Push(child);
                }
            }
            return found;
        }

        /// <summary>
        /// Replaces the strings carved from the range by the ones it holds now; returns those.
        /// </summary>
        internal static IList<CarvedString> Carve(DataStore dataStore, MemoryRange range, CancellationToken token)
        {
            var carveSource = new CarveSource(range);
            var strings = new List<CarvedString>();
            foreach (var found in FindStrings(range, token))
            {
                var carved = new CarvedString();
                carved.Value.Init(found.Item2, range.GetSubRange(found.Item1, found.Item2.Length));
                carved.Source.Init(range.GetName(), null);
                carved.MetaData.Init(string.Format(CultureInfo.InvariantCulture, "Offset: 0x{0:X}", found.Item1), null);
                carved.CarveSource = carveSource;
                strings.Add(carved);
            }

            var collection = dataStore.Models[typeof(CarvedString)];
            if (collection != null)
            {
                foreach (var old in collection.Cast<CarvedString>().Where(s => carveSource.Equals(s.CarveSource)).ToList())
                {
                    collection.Remove(old);
                }
            }
            dataStore.Models.AddRange(strings);
            return strings;
        }

        /// <summary>
        /// Each run of at least MinLength printable ASCII characters, with its offset.
        /// </summary>
        internal static IEnumerable<Tuple<long, string>> FindStrings(System.IO.Stream stream, CancellationToken token)
        {
            var buffer = new byte[BufferSize];
            var current = new StringBuilder();
            long start = 0;
            long position = 0;
            stream.Position = 0;
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                token.ThrowIfCancellationRequested();
                for (int i = 0; i < read; i++, position++)
                {
                    byte b = buffer[i];
                    if (b >= 0x20 && b < 0x7F || b == 0x09)
                    {
                        if (current.Length == 0)
                        {
                            start = position;
                        }
                        current.Append((char)b);
                    }
                    else
                    {
                        if (current.Length >= MinLength)
                        {
                            yield return Tuple.Create(start, current.ToString());
                        }
                        current.Clear();
                    }
                }
            }
            if (current.Length >= MinLength)
            {
                yield return Tuple.Create(start, current.ToString());
            }
        }
    }
}
