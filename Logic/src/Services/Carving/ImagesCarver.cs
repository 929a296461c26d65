using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Data;
using Data.Files;
using Data.Memory;
using Data.Store;
using Data.Tags;
using EmbeddedFilesID;
using Services.Logger;

namespace Logic.Services.Carving
{
    /// <summary>
    /// Carves JPEG images out of a project's images into its carved "Images" file system, which a
    /// run first empties. Quick and Full carve the space that no file of the project holds, Quick
    /// keeping only images that declare a frame size (the sanity check); FullWithoutFilter then
    /// carves the files' space too. The stages: 1 maps the files' space, 2 searches the free
    /// space, 3 adds what was found; a full run (FullWithoutFilter) then searches the files' space
    /// (4) and adds that (5).
    /// </summary>
    public class ImagesCarver
    {
        public const int Stages = 3;
        public const int FullStages = 5;

        private readonly ProjectState _projectState;
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        internal ImagesCarver(ProjectState projectState, ImageCarvingScanType scanType)
        {
            _projectState = projectState;
            ScanType = scanType;
        }

        /// <summary>
        /// Raised with the stage and its percentage done, on the worker thread.
        /// </summary>
        public event Action<int, int> Progress;

        public ImageCarvingScanType ScanType { get; private set; }

        /// <summary>
        /// Whether the run carves the files' space too, in FullStages stages.
        /// </summary>
        public bool IsFull
        {
            get { return ScanType == ImageCarvingScanType.FullWithoutFilter; }
        }

        /// <summary>
        /// The stage running; 0 before the run starts.
        /// </summary>
        public int Stage { get; private set; }

        /// <summary>
        /// How long the run took; set when it ends.
        /// </summary>
        public TimeSpan ExtractTime { get; private set; }

        public void Cancel()
        {
            _cancellation.Cancel();
        }

        /// <summary>
        /// Starts the run on a worker thread over the given images (all of the project's when
        /// isUnallocated). When it ends, the carver leaves CarvingService. Closing the project
        /// cancels it.
        /// </summary>
        public void Extract(bool isUnallocated, DataStore dataStore, IEnumerable<Image> images)
        {
            var imageList = images.ToList();
            ServiceLog.Info("Images carver: {0} run over {1} image(s){2}.", ScanType, imageList.Count, isUnallocated ? " (all)" : string.Empty);
            CarvingService.Run(_projectState, _cancellation.Token, "Images carver", token => Carve(dataStore, imageList, token),
                               () => CarvingService.RemoveCarver(_projectState, this));
        }

        /// <summary>
        /// The run itself, on the calling thread. Returns the carved nodes.
        /// </summary>
        internal IList<Node> Carve(DataStore dataStore, IList<Image> images, CancellationToken token)
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                FileSystem fileSystem;
                if (!dataStore.CarvedFileSystems.TryGetByName("Images", out fileSystem))
                {
                    fileSystem = new FileSystem("Images");
                    dataStore.CarvedFileSystems.Add(fileSystem);
                }
                fileSystem.Children.RemoveRange(fileSystem.Children);

                var carved = new List<Node>();

                SetStage(1, 0);
                var freeAreas = new List<Area>();
                var fileAreas = new List<Area>();
                var fileNodes = dataStore.FileSystems.SelectMany(fs => fs.GetAllNodes(NodeType.File))
                                         .Where(n => n.Data != null && !n.IsCarved)
                                         .ToList();
                for (int i = 0; i < images.Count; i++)
                {
                    token.ThrowIfCancellationRequested();
                    var memory = images[i].Memory;
                    if (memory != null)
                    {
                        var files = GetFileSpace(fileNodes, memory);
                        freeAreas.AddRange(Complement(files, memory.Length).Select(s => new Area(images[i], memory, s.Item1, s.Item2)));
                        fileAreas.AddRange(files.Select(s => new Area(images[i], memory, s.Item1, s.Item2)));
                    }
                    SetStage(1, Percent(i + 1, images.Count));
                }

                var found = Search(2, freeAreas, token);
                if (ScanType == ImageCarvingScanType.Quick)
                {
                    found = found.Where(f => HasFrameSize(f.Memory, f.Start)).ToList();
                }
                carved.AddRange(AddNodes(3, fileSystem, found, token));

                if (IsFull)
                {
                    carved.AddRange(AddNodes(5, fileSystem, Search(4, fileAreas, token), token));
                }
                return carved;
            }
            finally
            {
                ExtractTime = stopwatch.Elapsed;
            }
        }

        private List<Area> Search(int stage, IList<Area> areas, CancellationToken token)
        {
            SetStage(stage, 0);
            var jpegId = new JpegId();
            var found = new List<Area>();
            long total = areas.Sum(a => a.Length);
            long done = 0;
            foreach (var area in areas)
            {
                token.ThrowIfCancellationRequested();
                foreach (var jpeg in jpegId.GetEmbeddedJPEGs(area.Memory, area.Start, area.Length))
                {
                    // A JPEG running past the area's end belongs to the next one; it is cut off.
                    long length = Math.Min(jpeg.Length, area.Start + area.Length - jpeg.Offset);
                    found.Add(new Area(area.Image, area.Memory, jpeg.Offset, length));
                }
                done += area.Length;
                SetStage(stage, Percent(done, total));
            }
            return found;
        }

        private IEnumerable<Node> AddNodes(int stage, FileSystem fileSystem, IList<Area> found, CancellationToken token)
        {
            SetStage(stage, 0);
            var nodes = new List<Node>();
            for (int i = 0; i < found.Count; i++)
            {
                token.ThrowIfCancellationRequested();
                var area = found[i];
                var node = Node.CreateFile();
                node.Name = string.Format("{0}_{1:X8}.jpg", area.Image.Name, area.Start);
                node.Data = area.Memory.GetSubRange(area.Start, area.Length);
                node.IsCarved = true;
                node.Tags.Add(MediaTags.Image);
                fileSystem.Children.Add(node);
                nodes.Add(node);
                SetStage(stage, Percent(i + 1, found.Count));
            }
            return nodes;
        }

        /// <summary>
        /// The space of the image that the given files read, as sorted, merged (start, length)
        /// pieces.
        /// </summary>
        internal static List<Tuple<long, long>> GetFileSpace(IEnumerable<Node> files, MemoryRange memory)
        {
            var pieces = files.SelectMany(f => f.Data.GetHighlights(memory))
                              .Select(c => Tuple.Create(c.Offset, c.Offset + c.Length))
                              .OrderBy(p => p.Item1)
                              .ToList();
            var merged = new List<Tuple<long, long>>();
            long start = -1, end = -1;
            foreach (var piece in pieces)
            {
                if (start < 0)
                {
                    start = piece.Item1;
                    end = piece.Item2;
                }
                else if (piece.Item1 <= end)
                {
                    end = Math.Max(end, piece.Item2);
                }
                else
                {
                    merged.Add(Tuple.Create(start, end - start));
                    start = piece.Item1;
                    end = piece.Item2;
                }
            }
            if (start >= 0)
            {
                merged.Add(Tuple.Create(start, end - start));
            }
            return merged;
        }

        /// <summary>
        /// The pieces of [0, length) that none of the sorted, merged pieces covers.
        /// </summary>
        internal static List<Tuple<long, long>> Complement(IEnumerable<Tuple<long, long>> pieces, long length)
        {
            var free = new List<Tuple<long, long>>();
            long position = 0;
            foreach (var piece in pieces)
            {
                if (piece.Item1 > position)
                {
                    free.Add(Tuple.Create(position, piece.Item1 - position));
                }
                position = Math.Max(position, piece.Item1 + piece.Item2);
            }
            if (position < length)
            {
                free.Add(Tuple.Create(position, length - position));
            }
            return free;
        }

        /// <summary>
        /// The sanity check: the JPEG at start declares a frame with a width and a height.
        /// </summary>
        internal static bool HasFrameSize(System.IO.Stream stream, long start)
        {
            var header = new byte[9];
            long position = start + 2;
            while (true)
            {
                stream.Position = position;
                if (stream.Read(header, 0, 4) < 4 || header[0] != 0xFF)
                {
                    return false;
                }
                int marker = header[1];
                int segmentLength = (header[2] << 8) | header[3];
                if (marker == 0xDA || marker == 0xD9 || segmentLength < 2)
                {
                    return false;
                }
                bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (startOfFrame)
                {
                    if (stream.Read(header, 4, 5) < 5)
                    {
                        return false;
                    }
                    int height = (header[5] << 8) | header[6];
                    int width = (header[7] << 8) | header[8];
                    return height > 0 && width > 0;
                }
                position += 2 + segmentLength;
            }
        }

        private void SetStage(int stage, int percentage)
        {
            Stage = stage;
            var handler = Progress;
            if (handler != null)
            {
                handler(stage, percentage);
            }
        }

        private static int Percent(long done, long total)
        {
            return total <= 0 ? 100 : (int)(done * 100 / total);
        }

        private class Area
        {
            public Area(Image image, MemoryRange memory, long start, long length)
            {
                Image = image;
                Memory = memory;
                Start = start;
                Length = length;
            }

            public Image Image { get; private set; }
            public MemoryRange Memory { get; private set; }
            public long Start { get; private set; }
            public long Length { get; private set; }
        }
    }
}
