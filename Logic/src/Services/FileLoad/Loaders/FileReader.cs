/*
 * Opens a file for reading through the long-path helper and returns it wrapped in a
 * SynchronizedStream.
 */
using System.IO;
using Utils.Streams;
using Utils.LongPaths;

namespace Logic.Services.FileLoad.Loaders {
    internal static class FileReader {
        public static Stream ReadFile(string path) {
            var stream = LongFile.OpenRead(path);
            return new SynchronizedStream(stream);
        }
    }
}
