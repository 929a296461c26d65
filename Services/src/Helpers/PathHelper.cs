/*
 * Turns arbitrary paths and names into file-system-safe names, finds free file and folder names by
 * appending "(n)", shortens paths for display with "...", and builds "~n" short names.
 * GetSafeFileName replaces characters from one shared invalid-character set through
 * ReplaceInvalidChars, which also strips XML-invalid characters. The folder-aware GetSafeFileName
 * can run CreateShortName first and then probes the folder until a free name is found.
 * GetTruncatedPath relies on Ellipsis to cut both the file name and the parent part.
 */
using Zalvetor.Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Utils.Data;

namespace Services.Helpers
{
    public static class PathHelper
    {
        private const Int32 MAX_DIR_NAME_LENGTH = 8;
        private const String ROOT_NAME = "(root)";
        private const String UNNAMED_FILE_NAME = "(unnamed)";
        private const Char DEFAULT_SAFE_REPLACEMENT = '_';
        /// <summary>
        /// Union of the platform's invalid file-name and path characters plus '#'. It is built once
        /// in the static constructor and shared by every call to ReplaceInvalidChars.
        /// </summary>
        private static readonly HashSet<char> _fileSystemInvalidChars;
        static PathHelper()
        {
            _fileSystemInvalidChars = new HashSet<char>(
                Path.GetInvalidFileNameChars().Union(Path.GetInvalidPathChars()).Union(new char[] { '#' }));
        }

        /// <summary>
        /// Gets a valid filename based on a valid path. If the valid path has
        /// no actual filename (i.e. "dir1/dir2/"), it gets "(unnamed)". If it
        /// starts with a "/", it gets "(root)".
        /// </summary>
        /// <param name="path">Path to the file</param>
        /// <returns>Safe filename</returns>
        public static String GetSafeFileName(String path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return UNNAMED_FILE_NAME;
            }

            // A leading "/" becomes "(root)". For example, "/a/b" turns into "(root)a/b" here, and
            // the replacement below turns the remaining '/' into '_', giving "(root)a_b".
            if (path.StartsWith("/"))
            {
                path = ROOT_NAME + path.Substring(1, path.Length - 1);
            }

            path = ReplaceInvalidChars(path, DEFAULT_SAFE_REPLACEMENT);
            // Stripping XML-invalid characters can leave nothing, so the fallback name is applied
            // again after replacement.
            if (String.IsNullOrEmpty(path))
            {
                path = UNNAMED_FILE_NAME;
            }

            return path;
        }
        public static string ReplaceInvalidChars(String path, Char safeReplacement = '_')
        {
            path = TextOperations.Replace(path, _fileSystemInvalidChars, safeReplacement);
            return XmlHelper.StripInvalidCharacters(path);
        }
        /// <summary>
        /// Returns only a name, not a full path. If the first existence check throws, the error is
        /// logged and the unprobed name is returned.
        /// </summary>
        public static String GetSafeFileName(String folder, String fileName, Boolean shortName = false)
        {
            String safetName = shortName ? PathHelper.GetSafeFileName(PathHelper.CreateShortName(fileName)) : PathHelper.GetSafeFileName(fileName);
            try
            {
                if (!File.Exists(Path.Combine(folder, safetName)))
                {
                    return safetName;
                }
            }
            catch (Exception ex)
            {
                Services.Logger.ServiceLog.Error(ex);
                return safetName;
            }

            // Tries numbered variants before the extension. For example, "report.txt" becomes
            // "report(2).txt", then "report(3).txt", until a name is not taken in the folder.
            String nameWithoutExt = Path.GetFileNameWithoutExtension(safetName);
            String ext = Path.GetExtension(safetName);
            Int32 i = 2;
            while (true)
            {
                String newFileName = nameWithoutExt + "(" + i + ")" + ext;
                if (!File.Exists(Path.Combine(folder, newFileName)))
                {
                    return newFileName;
                }
                i++;
            }
        }

        /// <summary>
        /// Returns the given path when it does not exist. If the existence check throws, the method
        /// goes on to search for a numbered variant anyway.
        /// </summary>
        public static String GetSafeNonDuplicatedFolderName(String folder)
        {
            try
            {
                if (!Directory.Exists(folder))
                {
                    return folder;
                }
            }
            catch (Exception)
            {
            }

            // A path with no parent, such as a drive root or a bare name, is returned unchanged.
            String fname = Path.GetDirectoryName(folder);
            if(string.IsNullOrEmpty(fname))
            {
                return folder;
            }

            String driveLetter = Path.GetPathRoot(folder);
            Int32 i = 2;
            while (true)
            {
                // Candidates take the form folder + "(n)" starting at 2. For example, "C:\data" is
                // tried as "C:\data(2)", then "C:\data(3)", and so on.
                var newFolder = string.IsNullOrEmpty(driveLetter) ? folder + "(" + i + ")" : Path.Combine(driveLetter, folder + "(" + i + ")");
                if (!Directory.Exists(newFolder))
                {
                    return newFolder;
                }
                i++;
            }
        }

        public static String GetTruncatedPath(String path, Int32 maxLen)
        {
            if (path.Length <= maxLen)
            {
                return path;
            }

            // Fewer than 3 characters leaves no room for "...".
            if (maxLen < 3)
            {
                return "";
            }

            Char sep = '\\';
            if (path.Contains("/"))
            {
                sep = '/';
            }

            // Example: "C:\dir\sub\file.txt" (19 chars) with maxLen 15 gives fileName "file.txt"
            // (8 chars) and pathMaxLen 15-8-1 = 6. The parent "C:\dir\sub" is cut to "C:\...", so
            // the result is "C:\...\file.txt", exactly 15 characters.
            String[] tokens = path.Split(sep);
            String fileName = tokens[tokens.Length - 1];
            if (maxLen < fileName.Length)
            {
                return Ellipsis(fileName, maxLen);
            }
            Int32 pathMaxLen = maxLen - fileName.Length - 1;
            // When maxLen equals the file name length there is no room for a separator, so only
            // the file name is returned.
            if (pathMaxLen < 0)
            {
                return fileName;
            }

            String parent = String.Join(sep.ToString(), tokens.Take(tokens.Length - 1).ToArray());
            // The parent and the file name are always joined with a backslash, even when the path
            // was split on '/'.
            return String.Format(@"{0}\{1}", Ellipsis(parent, pathMaxLen), fileName);
        }

        /// <summary>
        /// Keeps the first maxLen-3 characters and appends "...", so a cut result is exactly maxLen
        /// characters long.
        /// </summary>
        private static String Ellipsis(String s, Int32 maxLen)
        {
            if (maxLen >= s.Length)
            {
                return s;
            }

            if (maxLen < 3) 
            {
                return "";
            }

            return String.Format("{0}...", s.Substring(0, maxLen - 3));
        }

        /// <summary>
        /// Create a short split name from the original filename.
        /// </summary>
        public static String CreateShortName(String path, Int32 wordLength = 0)
        {
            Int32 shortenLenth = wordLength > 0 ? wordLength : MAX_DIR_NAME_LENGTH;
            // Default piece length is 8. Leading segments that already exist as directories are
            // kept as they are, and only the segments after them are shortened.
            String[] tokens = path.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            String shortName = "";
            Int32 dirCount = 0;
            foreach (String token in tokens)
            {
                // The prefix grows one segment at a time, for example "C:\" and then "C:\dir\".
                // The walk stops at the first prefix that is not an existing directory.
                shortName += token + @"\";
                if (!Directory.Exists(shortName))
                {
                    break;
                }

                dirCount++;
            }

            String dirName = String.Join(@"\", tokens.Take(dirCount));
            for (Int32 i = dirCount; i < tokens.Count(); i++)
            {
                String[] s = tokens[i].Split('.');
                // An extension is kept only if the part after the last dot is no longer than the
                // piece length. Otherwise it stays inside the name that gets shortened.
                String ext = s.Count() > 1 && s.Last().Length <= shortenLenth ? String.Format(".{0}", s.Last()) : String.Empty;
                String fname = tokens[i].Substring(0, tokens[i].Length - ext.Length);
                // Example with length 8: "LongFileName.txt" gives ext ".txt" and fname
                // "LongFileName". That is cut to the first 6 characters plus "~1", producing
                // "LongFi~1.txt". The name is regenerated while a file or folder of that name
                // exists in dirName.
                if (fname.Length > shortenLenth)
                {
                    Int32 ix = 1;
                    String newName = String.Format("{0}~{1}", fname.Substring(0, shortenLenth - ix.ToString().Length - 1), ix);
                    while (File.Exists(Path.Combine(dirName, newName) + ext) || Directory.Exists(Path.Combine(dirName, newName) + ext))
                        newName = String.Format("{0}~{1}", fname.Substring(0, shortenLenth - i.ToString().Length - 1), ix++);

                    tokens[i] = newName + ext;

                    // Each shortened segment is added to dirName, so later segments are probed
                    // inside the shortened parent.
                    dirName += String.IsNullOrEmpty(dirName) ? tokens[i] : tokens[i] + @"\";
                }
            }

            return String.Join(@"\", tokens);
        }
    }
}
