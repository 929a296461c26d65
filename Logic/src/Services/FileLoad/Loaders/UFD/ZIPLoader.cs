/*
 * Loads a zip-based UFD input into a file-system tree and one image whose memory joins the data of
 * every non-empty file. It then points each file node at its own slice of that memory. An optional
 * ZIPLogicalPath property in the section limits reading to entries under that prefix. The static
 * ZipReader's progress events are passed on to this loader's events only while the read runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zalvetor.Common.Services.Common.Ufd;
using Data.Files;
using Data.Memory;
using Interfaces;
using Utils.LongPaths;
using Utils.Streams;
using Path = System.IO.Path;

namespace Logic.Services.FileLoad.Loaders.UFD
{
    /// <summary>
    /// Improved zip reader to support UFD reading
    /// </summary>
    internal class ZIPLoader : IUfdLoader
    {
        private const string ZIP_LOGICAL_PATH = "ZIPLogicalPath";

        public event Action<int> OnFileSystemReadStarted;

        public event Action<int> OnFileAdvanced;

        public void Load(string name, string path, List<UfdProperty> section, out FileSystem fileSystem, out Image image)
        {
            string logicalPath = null;
            if (section != null)
            {
                var ufdItem = section.FirstOrDefault(p => p.Name == ZIP_LOGICAL_PATH);
                if (ufdItem != null)
                {
                    logicalPath = ufdItem.Value;
                }
            }

            try
            {
                // Handlers are attached to the static reader's events just around this read. The
                // finally block detaches them even if ReadFileSystem throws, so later reads do not
                // call into this instance.
                ZipReader.OnFileSystemReadStarted += OnZipReadStarted;
                ZipReader.OnFileAdvanced += OnZipReadAdvanced;
                fileSystem = ZipReader.ReadFileSystem(path, logicalPath);
            }
            finally
            {
                ZipReader.OnFileSystemReadStarted -= OnZipReadStarted;
                ZipReader.OnFileAdvanced -= OnZipReadAdvanced;
            }

            fileSystem.Name = LongPath.GetFileName(path);
            
            // Chunks are collected in GetAllNodes order, skipping null or empty data, so the image
            // memory is those files laid end to end.
            var chunks = new List<Chunk>();
            foreach (var node in fileSystem.Children.GetAllNodes(NodeType.File))
            {
                var data = node.Data;
                if (data != null && data.Length > 0)
                {
                    chunks.Add(new Chunk(data, 0, data.Length));
                }
            }

            image = new Image(name, path)
                        {
                          Memory = new MemoryNode(name, chunks)  
                        };

            //// Make the fileSystem data from image memory so we can bookmark
            long pos = 0;
            // The second walk must visit nodes in the same order as the first, and pos grows by
            // node.Size for every file, including empty ones. Offsets line up when Size equals
            // Data.Length for each node. For example, files of sizes 10, 0 and 5 get ranges 0–10
            // and 10–15, and the empty one keeps its old Data.
            foreach (var node in fileSystem.Children.GetAllNodes(NodeType.File))
            {
                if (node.Size > 0)
                {
                    node.Data = image.Memory.GetSubRange(pos, node.Size);
                }
                pos += node.Size;
            }
        }

        private void OnZipReadStarted(int items)
        {
            if (OnFileSystemReadStarted != null)
            {
                OnFileSystemReadStarted(items);
            }
        }

        private void OnZipReadAdvanced(int items)
        {
            if (OnFileAdvanced != null)
            {
                OnFileAdvanced(items);
            }
        }
    }
}
