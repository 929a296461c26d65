/*
 * Implements IUfdLoader for a section that names a single file. The section properties are not
 * consulted, and the whole file becomes one chunk of the image's memory node.
 */
using System;
using Zalvetor.Common.Services.Common.Ufd;
using Data.Files;
using Data.Memory;
using Utils.Streams;
using System.Collections.Generic;

namespace Logic.Services.FileLoad.Loaders.UFD
{
    class BinaryLoader : IUfdLoader
    {
        #region IUfdLoader implementation

        public event Action<int> OnFileSystemReadStarted;

        public event Action<int> OnFileAdvanced;

        public void Load(string name, string path, List<UfdProperty> section, out FileSystem fileSystem, out Image image)
        {
            // No directory tree is built for a plain file, so callers receive a null file system
            // alongside the image.
            fileSystem = null;

            image = new Image(name, path);
            var stream = FileReader.ReadFile(path);
            var chunk = new Chunk(stream, 0, stream.Length);
            image.Memory = new MemoryNode(name, new[] { chunk });
        }
        #endregion
    }
}
