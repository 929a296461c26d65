/*
 * Turns an in-memory tar archive into a FileSystem tree. GetFSFromTar walks the range one header
 * block plus padded data at a time, applies each GNU long-name record to the entry right after it,
 * and keeps one entry per name in first-seen order. AddNode then inserts each entry after
 * AddDirHierarchy has created every missing parent directory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Data.Files;
using Data.Memory;
using Utils.Types;

namespace FileFormats.TAR
{
    public class TARArchive
    {
        const UInt16 TAR_BLOCK_SIZE = 512;

        public static FileSystem GetFSFromTar(MemoryRange mem, string fsName = "TarArchive")
        {
            if (mem == null || mem.Length == 0)
                return null;
            FileSystem fs = new FileSystem(fsName);
            UInt64 mempos = 0;

            // meta entries for the following entry in the archive
            bool longLink = false, longPath = false;
            // Holds the text of the last long-name record until the next ordinary entry uses it.
            string sLink = "";

            // all entries
            Dictionary<string, TAREntry> allEntries = new Dictionary<string, TAREntry>();
            List<string> entryOrder = new List<string>();
            while (mempos < (UInt64)mem.Length)
            {
                TAREntry tarEntry = new TAREntry();
                tarEntry.ParseFromFile(mem, mempos);
                if (tarEntry.Header == null)
                {
                    // An all-zero or truncated block leaves Header null and the padded size 0, so
                    // the walk moves on by one 512-byte block; trailing zero blocks are skipped
                    // this way.
                    mempos += EntryHeader.TAR_BLOCK_SIZE + tarEntry.EntrySizeWithPad;
                    continue;
                }
                char type = tarEntry.Header.LinkIndicator;
                // for long path and long link we should read data in order to set FileName and LinkedFileName
                switch (type)
                {
                    case 'K':
                    case 'L':
                        // 'L' sets longLink, whose text later replaces FileName; 'K' sets
                        // longPath, whose text replaces LinkedFileName.
                        if (tarEntry.Header.LinkIndicator == 'L')
                            longLink = true;
                        else
                            longPath = true;
                        sLink = "";
                        if (tarEntry.Data != null)
                        {
                            // long entries
                            byte[] buff = new byte[tarEntry.Data.Length];
                            tarEntry.Data.Seek(0, SeekOrigin.Begin);
                            int read = tarEntry.Data.Read(buff, 0, buff.Length);
                            // The record's data holds the full name in ASCII padded with NULs, so
                            // trailing NULs are trimmed; with no Data the pending text stays
                            // empty.
                            sLink = Encoding.ASCII.GetString(buff, 0, read).TrimEnd(new char[] { Char.MinValue });
                        }
                        break;
                    default:
                        // Only the entry right after a long-name record receives it, and clearing
                        // the flag keeps later entries on their own names.
                        if (longLink)
                        {
                            tarEntry.Header.FileName = sLink;
                            longLink = false;
                            sLink = "";
                        }
                        else if (longPath)
                        {
                            tarEntry.Header.LinkedFileName = sLink;
                            longPath = false;
                            sLink = "";
                        }
                        // Duplicate names are settled by LastModified: a strictly newer entry
                        // replaces the stored one, a tie keeps the earlier one, and entryOrder
                        // keeps the position of the first occurrence.
                        if (!allEntries.ContainsKey(tarEntry.Header.FileName))
                        {
                            entryOrder.Add(tarEntry.Header.FileName);
                            allEntries[tarEntry.Header.FileName] = tarEntry;
                        }
                        else
                        {
                            if (tarEntry.Header.LastModified > allEntries[tarEntry.Header.FileName].Header.LastModified)
                                allEntries[tarEntry.Header.FileName] = tarEntry;
                        }
                        break;
                }
                // Example: a 1000-byte file whose header starts at 0 has a padded size of 1024, so
                // the next header starts at 512 + 1024 = 1536.
                mempos += EntryHeader.TAR_BLOCK_SIZE + tarEntry.EntrySizeWithPad;
            }

            foreach (string filename in entryOrder)
            {
                AddNode(allEntries[filename], ref fs);
            }

            return fs;
        }

        /// <summary>
        /// Adds one entry under its parent path; an entry whose path already resolves in fs, or
        /// whose last segment is empty, is skipped.
        /// </summary>
        public static void AddNode(TAREntry entry, ref FileSystem fs)
        {
            if (fs.GetByPath(entry.Header.FileName) != null)
                return;
            string parentPath = "";
            // Example: "dir/sub/file.txt" gives parentPath "dir/sub" and name "file.txt"; for
            // "dir/sub/" the trailing slash is skipped, giving parentPath "dir" and name "sub".
            int parentIdx = entry.Header.FileName.LastIndexOf('/');
            // last char is "/" 
            if (parentIdx == entry.Header.FileName.Length - 1)
                parentIdx = entry.Header.FileName.Substring(0, entry.Header.FileName.Length - 1).LastIndexOf('/');
            // A slash at index 0, as in "/file" from an empty ustar prefix, or no slash at all,
            // leaves parentPath empty, so the entry goes under the empty path.
            if (parentIdx > 0)
                parentPath = entry.Header.FileName.Substring(0, parentIdx);
            string name = entry.Header.FileName.Substring(parentIdx + 1, entry.Header.FileName.Length - parentIdx - 1).TrimEnd(new char[] { '/' });
            if (name == "")
                return;

            TimeStamp ts = TimeStamp.FromUnixTime((UInt32)entry.Header.LastModified);
            AddDirHierarchy(parentPath, ref fs);
            Node node = null;
            switch (entry.Header.LinkIndicator)
            {
                // '5' becomes a directory; NUL, '0', '3', '4' and 'x' become file nodes carrying
                // the entry's data; '1' and '2' become Link nodes; any other type adds nothing.
                case '5':// directory 
                    node = new Node(name, Data.Files.NodeType.DIRECTORY) { Deleted = DeletedState.Intact, ModifyTime = ts };
                    break;
                case '\0':
                case '0':
                case '3':
                case '4':
                case 'x':
                    node = new Node(name, Data.Files.NodeType.FILE) { Deleted = DeletedState.Intact, ModifyTime = ts, Data = entry.Data };
                    break;
                case '1':
                case '2':
                    node = new Link(name) { Deleted = DeletedState.Intact, LinkPath = entry.Header.LinkedFileName, ModifyTime = ts };
                    break;
            }
            if (node == null)
                return;
            Node parent = fs.GetByPath(parentPath);
            parent.Children.Add(node);
        }

        /// <summary>
        /// Walks "a/b/c" as "a", "a/b" and "a/b/c", creating each missing directory under the one
        /// before it; currentPath keeps a trailing "/" for the joins, and new directories get no
        /// modify time.
        /// </summary>
        private static void AddDirHierarchy(string dirPaths, ref FileSystem fs)
        {
            if (fs.GetByPath(dirPaths) != null)
                return;
            string[] dirs = dirPaths.Split(new char[] { '/' });
            string currentPath = "";
            foreach (string d in dirs)
            {
                if (fs.GetByPath(currentPath + d) == null)
                {
                    Node newDir = new Node(d, Data.Files.NodeType.DIRECTORY) { Deleted = DeletedState.Intact };
                    Node parent = fs.GetByPath(currentPath);
                    parent.Children.Add(newDir);
                    currentPath = currentPath + d + "/";
                }
                else
                {
                    currentPath = currentPath + d + "/";
                }
            }
        }
    }
}
