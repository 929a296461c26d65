using System;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Common.Ufd;
using Data.Files;
using Data.Memory;
using FileFormats.TAR;
using Utils.LongPaths;
using Utils.Streams;

namespace Logic.Services.FileLoad.Loaders.UFD
{
    /// <summary>
    /// Loads a tar dump: the whole file is the image, and its files are read from that image's
    /// memory, so their data are ranges of it and can be bookmarked.
    /// </summary>
    internal class TARLoader : IUfdLoader
    {
        public event Action<int> OnFileSystemReadStarted;

        public event Action<int> OnFileAdvanced;

        /// <summary>
        /// Progress is reported once: the files found, all read.
        /// </summary>
        public void Load(string name, string path, List<UfdProperty> section, out FileSystem fileSystem, out Image image)
        {
            var stream = FileReader.ReadFile(path);
            image = new Image(name, path)
                        {
                            Memory = new MemoryNode(name, new[] { new Chunk(stream, 0, stream.Length) })
                        };

            fileSystem = TARArchive.GetFSFromTar(image.Memory, LongPath.GetFileName(path));

            var files = fileSystem != null ? fileSystem.Children.GetAllNodes(NodeType.File).Count() : 0;
            if (OnFileSystemReadStarted != null)
            {
                OnFileSystemReadStarted(files);
            }
            if (OnFileAdvanced != null)
            {
                OnFileAdvanced(files);
            }
        }
    }
}
