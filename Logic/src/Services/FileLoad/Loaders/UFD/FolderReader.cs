/*
 * Builds a Node tree that mirrors a directory on disk, reading files before subdirectories at each
 * level. Each file node carries its timestamps and a memory range over a freshly opened stream. A
 * file that fails is logged and left out, while errors on directories propagate. Progress events
 * fire only for the top level.
 */
using System;
using Data.Files;
using Utils.Streams;
using System.IO;
using Utils.LongPaths;
using Utils.Types;
using Data.Memory;
using Services.Trace;
using Trace = Zalvetor.Logger.LoggerService;

namespace Logic.Services.FileLoad.Loaders.UFD {
    internal static class FolderReader {

        public static event Action<int> OnFileSystemReadStarted;
        public static event Action<int> OnFileAdvanced;

        public static FileSystem ReadFileSystem(string path) {
            var fileSystem = new FileSystem();
            ReadFileSystemInternal(path, fileSystem, 0);
            return fileSystem;
        }
        private static void ReadFileSystemInternal(string path, Node parent, int recurrsionLevel) {
            var files = LongDirectory.GetFiles(path);
            var dirs = LongDirectory.GetDirectories(path);
            int addedCount = 0;

            // A root with 3 files and 2 folders reports 5 here, then advances through 1 to 5. The
            // count ends lower if a file fails, because failed files do not increment it.
            if (recurrsionLevel == 0) {
                if (OnFileSystemReadStarted != null)
                {
                    OnFileSystemReadStarted(files.Length + dirs.Length);
                }
            }

            foreach (var file in files) {
                try {
                    var node = Node.CreateFile();
                    node.Name = LongPath.GetFileName(file);
                    node.Parent = parent;
                    var fileInfo = new LongFileInfo(file);
                    node.CreationTime = new TimeStamp(fileInfo.CreationTime, true);
                    node.ModifyTime = new TimeStamp(fileInfo.LastWriteTime, true);
                    var fileStream = FileReader.ReadFile(file);
                    // The chunk length comes from the file info rather than from the opened
                    // stream.
                    var chunk = new Chunk(fileStream, 0, fileInfo.Length);
                    node.Data = new MemoryRange(new[] { chunk });
                    node.Deleted = DeletedState.Intact;
                    parent.Children.Add(node);

                    if (recurrsionLevel == 0 && OnFileAdvanced != null) {
                        OnFileAdvanced(++addedCount);
                    }
                }
                catch (Exception ex) {
                    // The short message goes to one trace service, and the full exception text,
                    // including its stack trace, goes to the other.
                    TraceService.Trace(TraceLevel.Error,
                                             string.Format("failed to read file: {0}, Error: {1}", file, ex.Message));
                    Trace.WriteError(string.Format("failed to read file: {0}, Error: {1}", file, ex));
                }
            }

            foreach (var dir in dirs) {
                var node = Node.CreateDirectory();
                node.Name = LongPath.GetFileName(dir);
                node.Parent = parent;
                var dirInfo = new LongDirectoryInfo(dir);
                node.CreationTime = new TimeStamp(dirInfo.CreationTime, true);
                node.ModifyTime = new TimeStamp(dirInfo.LastWriteTime, true);
                // Children are read before this node is attached, so a failure inside a subfolder
                // throws before the directory joins the tree.
                ReadFileSystemInternal(Path.Combine(path, dir), node, recurrsionLevel + 1);
                parent.Children.Add(node);

                if (recurrsionLevel == 0 && OnFileAdvanced != null) {
                    OnFileAdvanced(++addedCount);
                }
            }
        }
    }
}
