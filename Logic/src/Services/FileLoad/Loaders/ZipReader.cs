/*
 * Builds a FileSystem tree from a zip Archive opened either from a file path or from an existing
 * node. Reading can be limited to entries under a logical-path prefix, to one entry name, or to a
 * single directory level. Before walking the entries it checks that the drive holding an isolated
 * "Zip" path has room for the compressed sizes. Stored entries keep their chunks as node data.
 * Other entries are backed by a file stream, copied first into a numbered file under that isolated
 * path when the entry's first chunk is not file-backed. Progress goes out through two static
 * events: the total entry count at the start, then a running count for each processed entry.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Common.Resources;
using Data.Files;
using FileFormats.ZIP;
using Services.IsolatedStorage;
using Utils.Collections;
using Utils.Types;
using ChunkStream = Utils.Streams.ChunkStream;

namespace Logic.Services.FileLoad.Loaders
{
    /// <summary>
    /// Static implementation of hierarchical zip reader using the current data layer.
    /// The class doesn't have any dependencies on services or managers, it also not has any observable objects.
    /// </summary>
    public static class ZipReader
    {
        /// <summary>
        /// Raised once per read with the archive's total entry count, before the free-space check.
        /// </summary>
        public static event Action<int> OnFileSystemReadStarted;

        /// <summary>
        /// Raised with a 1-based count of entries that passed every filter; entries skipped by a
        /// continue do not raise it or advance the count.
        /// </summary>
        public static event Action<int> OnFileAdvanced;

        /// <summary>
        /// Both separators are used, so CreateDirectory splits "a/b\c" into three levels whichever
        /// separator the platform prefers.
        /// </summary>
        private static readonly char[] DirectorySeperators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

        /// <summary>
        /// Reads a node under a specific logical path using a Physical based Node
        /// </summary>
        public static Node ReadNode(Node node, string logicalPath, string filterFileName = null, bool extractSub = true)
        {
            var fileSystem = ReadFileSystem(node, logicalPath, filterFileName, extractSub);
            // The tree stores each entry under its name with logicalPath stripped, while this
            // lookup uses the full filter name given by the caller.
            return fileSystem != null ? fileSystem.GetByPath(filterFileName) : null;
        }

        /// <summary>
        /// Reads a file system under a specific logical path using a Physical based Node
        /// </summary>
        public static FileSystem ReadFileSystem(Node node, string logicalPath, string filterFileName = null, bool extractSub = true)
        {
            // Only the node-based overload hands the Archive an isolated output path; the
            // file-path overload builds it from the path alone.
            var isolatedPath = IsolatedStorageService.CreateIsolatedPath("Zip");
            var outputPath = isolatedPath.ToString();

            var entry = new Archive(node, outputPath);
            return ReadFileSystemHelper(entry, logicalPath, filterFileName, extractSub);
        }

        /// <summary>
        /// Reads a file system under a specific logical path using a file as an input
        /// </summary>
        public static FileSystem ReadFileSystem(string filePath, string logicalPath, string filterFileName = null, bool extractSub = true)
        {
            var entry = new Archive(filePath);
            return ReadFileSystemHelper(entry, logicalPath, filterFileName, extractSub);
        }

        /// <summary>
        /// The actual file system reading.
        /// An attempt to access the file system under a non-existing logical path will result with an empty FileSystem.
        /// </summary>
        private static FileSystem ReadFileSystemHelper(Archive archive, string logicalPath, string filterFileName = null, bool extractSub = true)
        {
            // The returned tree is empty, not null, when no entry matches logicalPath or the
            // filter name.
            var fileSystem = new FileSystem();

            if (OnFileSystemReadStarted != null)
            {
                OnFileSystemReadStarted(archive.Entries.Length);
            }

            var count = 0;
            long compressedSize = 0;

            //// Verifying there's enough free space for the extraction.
            var isolatedPath = IsolatedStorageService.CreateIsolatedPath("Zip");
            var outputPath = isolatedPath.ToString();
            // The drive is taken from a fresh isolated "Zip" path; the same path is the directory
            // that receives copied entry files below.
            var rootPath = Path.GetPathRoot(outputPath);
            if (rootPath != null)
            {
                var drive = new DriveInfo(rootPath);
                var freeSpaceBeforeExtract = drive.AvailableFreeSpace;
                foreach (var entry in archive.Entries)
                {
                    // Only non-stored entries count, because stored ones are used from their
                    // chunks. For example, deflated entries of 3000 and 4000 bytes give 7000, and
                    // the read throws if fewer than 12,120 bytes are free (7000 plus the 5120-byte
                    // margin).
                    if (entry.CompressionMethod != CompressionMethod.Stored)
                    {
                        compressedSize += entry.CompressedSize;
                    }
                }

                // An archive holding only stored entries leaves compressedSize at zero and skips
                // the check entirely.
                if (compressedSize > 0 && (freeSpaceBeforeExtract - compressedSize) < 5 * 1024)
                {
                    throw new Win32Exception(ResourceService.GetString("ZipReaderNotEnoughSpace", rootPath));
                }
            }

            //// Index of the temporary extracted files
            var t = 0;
            foreach (var entry in archive.Entries)
            {
                // The filterFileName comparison uses this raw archive name, before any characters
                // are replaced.
                var entryName = entry.Name;

                //// Excluding all other files if needed
                if (!string.IsNullOrEmpty(filterFileName) && filterFileName != entryName)
                {
                    continue;
                }

                // Characters invalid in file names become '_', except '/', which keeps the
                // archive's folder structure. On Windows, "a/b:c.txt" becomes "a/b_c.txt", and a
                // '\' inside a file entry's name also becomes '_'.
                if (entry.Type == ArchiveEntryType.File)
                {
                    foreach (var c in Path.GetInvalidFileNameChars())
                    {
                        if (c == '/')
                        {
                            continue;
                        }

                        entryName = entryName.Replace(c, '_');
                    }
                }
                else if (entry.Type == ArchiveEntryType.Directory)
                {
                    foreach (var c in Path.GetInvalidPathChars())
                    {
                        if (c == '/')
                        {
                            continue;
                        }

                        entryName = entryName.Replace(c, '_');
                    }
                }

                // The prefix is matched against the sanitized name, and the remainder becomes the
                // in-tree path. For example, logicalPath "data/" and entry "data/x/y.txt" give
                // "x/y.txt".
                if (logicalPath != null && 
                    !entryName.StartsWith(logicalPath))
                {
                    continue;
                }
                var currentLogicalPath = logicalPath == null ? entryName : entryName.Substring(logicalPath.Length);
                var filePath = Path.Combine(outputPath, entryName);

                //// If not '/' at end, it continues to go deep into the folder.
                if (!extractSub &&
                    currentLogicalPath.LastIndexOf("/") > 0)
                {
                    // With extractSub false, any remainder with a '/' after its first character is
                    // skipped. "y.txt" is kept, while "x/y.txt" and the directory entry "x/" are
                    // both dropped.
                    continue;
                }

                switch (entry.Type)
                {
                    case ArchiveEntryType.Directory:
                        // Directory entries only make sure the path exists; empty segments are
                        // dropped, so a trailing '/' adds no extra level.
                        CreateDirectory(currentLogicalPath, fileSystem);
                        break;

                    case ArchiveEntryType.File:
                        // "x/y.txt" splits into dirPath "x" and fileName "y.txt", and a name with
                        // no '/' goes to the root. A remainder ending in '/' yields an empty
                        // fileName and adds no node.
                        var lastSeparator = currentLogicalPath.LastIndexOf('/');
                        string dirPath = currentLogicalPath;
                        if (lastSeparator >= 0)
                        {
                            dirPath = currentLogicalPath.Substring(0, lastSeparator);
                        }
                        else
                        {
                            dirPath = "";
                        }
                        var fileName = Path.GetFileName(currentLogicalPath);

                        if (!string.IsNullOrEmpty(fileName))
                        {
                            //// Handled memory file
                            if (entry.CompressionMethod == CompressionMethod.Stored)
                            {
                                // Stored entries build the node's range from the entry stream's
                                // own chunks. The cast requires entry.Memory to be a ChunkStream,
                                // or an InvalidCastException is thrown.
                                var parentNode = CreateDirectory(dirPath, fileSystem);
                                var node = Node.CreateFile();
                                node.Name = fileName;
                                // The entry time is given a zero offset, that is, it is treated as
                                // UTC.
                                node.ModifyTime = new TimeStamp(new DateTimeOffset(entry.ModifyTime, new TimeSpan(0, 0, 0)), true);
                                node.Data = new Data.Memory.MemoryRange(((ChunkStream)entry.Memory).Chunks);
                                node.Deleted = DeletedState.Intact;
                                parentNode.Children.Add(node);
                            }
                            else
                            {
                                var parentNode = CreateDirectory(dirPath, fileSystem);
                                var node = new Node(NodeType.File)
                                               {
                                                   Name = fileName,
                                                   Deleted = DeletedState.Intact,
                                                   ModifyTime = new TimeStamp(new DateTimeOffset(entry.ModifyTime, new TimeSpan(0, 0, 0)), true)
                                               };

                                var data = entry.Memory;
                                // A zero-length entry still gets a node, just with no Data.
                                if (data.Length > 0)
                                {
                                    Stream outputStream;
                                    // Only the first chunk is checked to decide whether the entry
                                    // already sits on a file stream.
                                    if (!(((ChunkStream)data).Chunks.First().BaseStream is FileStream))
                                    {
                                        ////Create a temporary physical file using Service, to support MemoryRange Algorithm -> Chunk.
                                        ////The Chunk flow don't support memory stream, that IS DIFFERENT in the zip output.
                                        filePath = Path.Combine(outputPath, "file");
                                        // The counter suffix gives "file_0", "file_1" and so on
                                        // under the isolated path, so copies within one read do
                                        // not overwrite each other.
                                        var filePath2 = filePath + "_" + t;
                                        t++;
                                        
                                        outputStream = new FileStream(filePath2, FileMode.Create);
                                        // Copies in 81920-byte blocks until data.Length bytes are
                                        // written or a read returns nothing. A 200,000-byte entry
                                        // takes blocks of 81920, 81920 and 36160.
                                        var buffer = new byte[81920];
                                        long remaining = data.Length;
                                        while (remaining > 0)
                                        {
                                            var read = data.Read(buffer, 0, (int)Math.Min(buffer.Length, remaining));
                                            if (read <= 0)
                                            {
                                                break;
                                            }

                                            outputStream.Write(buffer, 0, read);
                                            remaining -= read;
                                        }

                                        outputStream.Flush();
                                        // Rewinds the new file so it is positioned at its start
                                        // for the chunk built next.
                                        outputStream.Seek(0, SeekOrigin.Begin);
                                    }
                                    else
                                    {
                                        outputStream = data;
                                    }

                                    // The chunk always spans data.Length bytes from offset 0, of
                                    // either the copied file or the entry's own stream.
                                    var chunk = new Utils.Streams.Chunk(outputStream, 0, data.Length);
                                    node.Data = new Data.Memory.MemoryRange(new[] { chunk });
                                }
                                parentNode.Children.Add(node);
                            }
                        }
                        break;
                }

                if (OnFileAdvanced != null)
                {
                    OnFileAdvanced(++count);
                }
            }

            return fileSystem;
        }

        /// <summary>
        /// Creates a directory tree inside a file system
        /// </summary>
        private static Node CreateDirectory(string dirPath, Node root)
        {
            // Walks the path one segment at a time, reusing an existing directory child of that
            // name or adding a new one. Files for the same folder therefore share one parent, and
            // an empty path returns root itself. Only directory children are matched, so a file
            // with the same name does not stop a directory from being created.
            var subPaths = dirPath.Split(DirectorySeperators, StringSplitOptions.RemoveEmptyEntries);
            var currentNode = root;
            foreach (var p in subPaths)
            {
                var existingNode = currentNode.GetFirstNode(p, NodeType.Directory);
                if (existingNode == null)
                {
                    existingNode = new Node(p, NodeType.Directory);
                    currentNode.Children.Add(existingNode);
                }
                currentNode = existingNode;
            }
            return currentNode;
        }
    }
}
