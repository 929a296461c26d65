/*
 * Loads a folder as both a file tree and one contiguous image. FolderReader builds the tree while
 * its static progress events are relayed through this loader's own events. The file streams are
 * then concatenated in tree order into a single memory node, and each file node is re-pointed at
 * its slice of that combined memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Zalvetor.Common.Services.Common.Ufd;
using Data;
using Data.Files;
using Services.Trace;
using Trace = Zalvetor.Logger.LoggerService;
using Data.Memory;
using Utils.LongPaths;
using Utils.Streams;
using Node = Data.Files.Node;

namespace Logic.Services.FileLoad.Loaders.UFD {
    class FolderLoader : IUfdLoader {
        public event Action<int> OnFileSystemReadStarted;
        public event Action<int> OnFileAdvanced;

        public void Load(string name, string path, List<UfdProperty> section, out FileSystem fileSystem, out Image image) {
            if (!Directory.Exists(path)) {
                throw new ArgumentException(string.Format("Directory {0} does not exist", path));
            }

            // Handlers are removed in finally so the static FolderReader events stop referencing
            // this loader after the read, even when ReadFileSystem throws.
            try {
                FolderReader.OnFileSystemReadStarted += OnFolderReadStarted;
                FolderReader.OnFileAdvanced += OnFolderReadAdvanced;
                fileSystem = FolderReader.ReadFileSystem(path);
            }
            finally {
                FolderReader.OnFileSystemReadStarted -= OnFolderReadStarted;
                FolderReader.OnFileAdvanced -= OnFolderReadAdvanced;
            }

            fileSystem.Name = Path.GetFileName(path);
            
            var chunkList = new List<Chunk>();
            foreach (var node in fileSystem.Children.GetAllNodes(NodeType.File))
            {
                var stream = node.Data;
                chunkList.Add(new Chunk(stream, 0, stream.Length));
            }

            image = new Image(name, path)
                        {
                            Memory = new MemoryNode(name, chunkList)
                        };

            // With files of sizes 10 and 5, the first gets range 0 to 10 and the second 10 to 15.
            // Offsets line up only if both loops visit files in the same order and each node's
            // Size equals the length of the stream added for it.
            long totalFileLocationOffset = 0;
            foreach (var node in fileSystem.Children.GetAllNodes(NodeType.File))
            {
                node.Data = image.Memory.GetSubRange(totalFileLocationOffset, node.Size);
                totalFileLocationOffset += node.Size;
            }
        }   

        /// <summary>
        /// Forwards only when someone has subscribed, since raising a null event would throw.
        /// </summary>
        private void OnFolderReadStarted(int items) {
            if (OnFileSystemReadStarted != null) {
                OnFileSystemReadStarted(items);
            }
        }

        private void OnFolderReadAdvanced(int items) {
            if (OnFileAdvanced != null) {
                OnFileAdvanced(items);
            }
        }
    }
}
