///
/// ExFiles.cs
///

namespace FileFormats.DALRARIO
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Collections.Generic;

    /// <summary>
    /// Static helpers for relative paths, extension-driven file lookup, listing and deletion, lock
    /// probing and small file tasks.
    /// </summary>
    public class ExFiles
    {
        ///
        /// Invalid file path characters, such as: \ / : * ? " < > |
        ///
        public static readonly char[] InvalidFileNameChars = Path.GetInvalidFileNameChars();

        /// <summary>
        /// Counts the leading segments both paths share, climbs out of the rest of the source with
        /// "..", then descends into the remaining destination segments; segments are compared
        /// case-insensitively through ToLower.
        /// </summary>
        public static string GenerateRelativePath(string fullSrcPath, string fullDstPath)
        {
            if (string.IsNullOrEmpty(fullSrcPath) || 
                string.IsNullOrEmpty(fullDstPath))
            {
                return string.Empty;
            }

            // Trimming separators first keeps a leading or trailing separator from producing empty
            // segments; only the platform directory separator splits, so other slash characters
            // stay inside segments.
            string _fullSrcPath = fullSrcPath.Trim(Path.DirectorySeparatorChar);
            string[] strSrcPaths = _fullSrcPath.Split(Path.DirectorySeparatorChar);
            string _fullDstPath = fullDstPath.Trim(Path.DirectorySeparatorChar);
            string[] strDstPaths = _fullDstPath.Split(Path.DirectorySeparatorChar);

            int sum = 0;
            for (int i = 0, maxI = Math.Min(strSrcPaths.Length, strDstPaths.Length); i < maxI; i++)
            {
                if (!strSrcPaths[i].ToLower().Equals(strDstPaths[i].ToLower()))
                    break;
                sum++;
            }

            // No shared segment, for example paths on different drives, gives an empty string
            // rather than a relative path.
            if (sum == 0)
                return string.Empty;

            string strRelativePath= string.Empty;
            int maxJ = strSrcPaths.Length;
            // Example: source "C:\a\b\c" and destination "C:\a\d\e.txt" share 2 segments; this
            // loop adds ".." for "b" and "c", giving "..\..", and the last loop appends
            // "\d\e.txt".
            for (int j = sum; j < maxJ; j++)
            {
                if (j > sum)
                    strRelativePath += Path.DirectorySeparatorChar;
                strRelativePath += "..";
            }
            // When the whole source is a prefix of the destination, no ".." is written and "." is
            // used instead; "C:\a" to "C:\a\d" gives ".\d", and identical paths give ".".
            if (strRelativePath.Length == 0)
                strRelativePath = ".";

            int maxK = strDstPaths.Length;
            for (int k = sum; k < maxK; k++)
            {
                strRelativePath += Path.DirectorySeparatorChar;
                strRelativePath += strDstPaths[k];
            }

            return strRelativePath;
        }

        /// <summary>
        /// Looks in one directory for a file whose name contains fileName and prefers the exact
        /// name fileName plus one of the extensions; match decides which fallback is allowed.
        /// </summary>
        public static string FindFile(string dirPath, string fileName, IList<string> filesExt, FileMatch match)
        {
            if (string.IsNullOrEmpty(dirPath) ||
                string.IsNullOrEmpty(fileName) ||
                !Directory.Exists(dirPath) ||
                filesExt == null ||
                filesExt.Count == 0)
            {
                return string.Empty;
            }

            string[] files = Directory.GetFiles(dirPath);
            if (files != null && files.Length != 0)
            {
                // 
                // 按照以前的定位方式查找
                // 
                // 先反向查找含有（忽略指定后缀）的文件名，再在其中查找指定
                // 配置文件
                // 
                string[] _files = Array.FindAll(files, str => Path.GetFileName(str).Contains(fileName));
                // Candidates are scanned in GetFiles order, and each one against every extension
                // in list order; the first exact name returns at once, and only the first
                // candidate with an allowed extension is remembered as the loose fallback.
                if (_files != null && _files.Length != 0)
                {
                    int _indexOfNew = -1;
                    for (int maxFiles = _files.Length, mib = 0; mib < maxFiles; mib++)
                    {
                        int maxExt = filesExt.Count;
                        for (int i = 0; i < maxExt; i++)
                        {
                            // 所有后缀名的文件
                            if (string.Compare(Path.GetFileName(_files[mib]), fileName + filesExt[i], true) == 0)
                                return _files[mib];

                            // 包含后缀名的文件
                            if ((-1 == _indexOfNew) &&
                                String.Compare(Path.GetExtension(_files[mib]), filesExt[i], true) == 0)
                            {
                                _indexOfNew = mib;
                            }
                        }
                    }

                    // LooseMatch stops here with that fallback or an empty string and never
                    // reaches the extension-only search below.
                    if (FileMatch.LooseMatch == match)
                    {
                        if (-1 != _indexOfNew)
                            return _files[_indexOfNew];
                        return string.Empty;
                    }
                }
                // None returns empty when no exact name was found; LooseMatch also lands here when
                // no file name contained fileName.
                if (FileMatch.None == match ||
                    FileMatch.LooseMatch == match)
                {
                    return string.Empty;
                }

                // 
                // 按照旧的定位方式查找
                //
                // 获取忽略后缀名及其相对应位置的配置文件
                // 
                int maxExt2 = filesExt.Count;
                // Any other match value, ExectMatch included, falls back to any file in the
                // directory with an allowed extension, trying extensions in list order, so an
                // earlier extension outranks an earlier file.
                for (int i = 0; i < maxExt2; i++)
                {
                    // 包含后缀名的文件
                    string _config = Array.Find(files, str => 0 == string.Compare(Path.GetExtension(str), filesExt[i], true));
                    if (!string.IsNullOrEmpty(_config))
                        return _config;
                }
                // end for
            }// end if

            return string.Empty;
        }

        ///
        /// 通过文件名在一组给定的目录中查找指定文件名的文件
        ///
        /// <param name="dirsPath">查找的目录列表</param>
        /// <param name="fileName">要查找的文件名</param>
        /// <param name="filesExt">文件后缀列表</param>
        public static string FindFile(IList<string> dirsPath, string fileName, IList<string> filesExt, FileMatch match)
        {
            // Searches the directories in stages, so a stronger kind of match in a later directory
            // beats a weaker one in an earlier directory; the first pass uses ExectMatch,
            // extension-only fallback included.
            if (dirsPath == null || dirsPath.Count == 0 ||
                filesExt == null || filesExt.Count == 0 ||
                string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }

            int maxPath = dirsPath.Count;
            string _findPath = string.Empty;

            for (int i = 0; i < maxPath; i++)
            {
                _findPath = FindFile(dirsPath[i], fileName, filesExt, FileMatch.ExectMatch);
                if (!string.IsNullOrEmpty(_findPath))
                    return _findPath;
            }

            // With None the search ends after the first pass and returns the empty string it left.
            if (FileMatch.None == match)
                return _findPath;

            // The second pass accepts a loose match from any directory; with LooseMatch its
            // result, empty or not, is returned.
            for (int j = 0; j < maxPath; j++)
            {
                _findPath = FindFile(dirsPath[j], fileName, filesExt, FileMatch.LooseMatch);
                if (!string.IsNullOrEmpty(_findPath))
                    return _findPath;
            }

            if (FileMatch.LooseMatch == match)
                return _findPath;

            // Any other match value runs one more LooseMatch pass before returning an empty
            // string.
            for (int k = 0; k < maxPath; k++)
            {
                _findPath = FindFile(dirsPath[k], fileName, filesExt, FileMatch.LooseMatch);
                if (!string.IsNullOrEmpty(_findPath))
                    return _findPath;
            }

            return _findPath;
        }


        /// 
        /// 目录下查找指定后缀的文件
        /// 
        /// <param name="dir">文件目录信息</param>
        /// <param name="filesExt">文件后缀列表</param>
        public static IList<FileInfo> FindFilesByExt(DirectoryInfo dir, IList<string> filesExt)
        {
            // A missing directory, a null or empty extension list or no matching files each give a
            // new empty list, so callers never receive null.
            if (null == dir ||
                !dir.Exists ||
                filesExt == null || filesExt.Count == 0)
            {
                return new List<FileInfo>();
            }

            FileInfo[] fi = dir.GetFiles();
            if (fi.Length > 0)
            {
                List<FileInfo> lstFilesInfo = Array.ConvertAll(fi, delegate(FileInfo file)
                {
                    // FileInfo.Extension includes the leading dot, so list entries must be written
                    // like ".xml"; case is ignored and only the top directory is listed.
                    return filesExt.Contains(file.Extension, StringComparer.OrdinalIgnoreCase) ? file : null;
                }).Where(p => p != null).ToList();

                return lstFilesInfo;
            }
            return new List<FileInfo>();
        }

        /// 
        /// 目录下删除指定后缀的文件
        /// 
        /// <param name="dir">文件目录信息</param>
        /// <param name="deleteExts">删除文件后缀列表</param>
        public static void DeleteFilesByExt(DirectoryInfo dir, IList<string> deleteExts)
        {
            if (null == dir ||
                !dir.Exists ||
                deleteExts == null || deleteExts.Count == 0)
            {
                return;
            }

            var lstFileInfos = dir.GetFiles().Where(fi => deleteExts.Any(ext => fi.Extension.Equals(ext, StringComparison.OrdinalIgnoreCase)));
            foreach (var _fi in lstFileInfos)
            {
                // A failed delete, such as a locked or read-only file, is swallowed so the
                // remaining files are still tried.
                try
                {
                    _fi.Delete();
                }
                catch
                {
                }
            }
        }

        /// 
        /// 目录下删除指定后缀, 且不包含在exclude列表中的文件
        /// 
        /// <param name="dir">文件目录信息</param>
        /// <param name="deleteExts">删除文件后缀列表</param>
        /// <param name="exclude">不删除的文件列表</param>
        public static void DeleteFilesByExt(DirectoryInfo dir, IList<string> deleteExts, IList<FileInfo> exclude)
        {
            // Unlike the other overload, a null exclude list aborts the call, and an empty
            // deleteExts deletes nothing because no extension can match.
            if (null == dir ||
                !dir.Exists ||
                exclude == null ||
                deleteExts == null)
            {
                return;
            }

            // A file is deleted only if its full path is absent from exclude, compared ignoring
            // case, and its extension, dot included, appears in deleteExts.
            var lstFileInfos =
                from file in dir.GetFiles()
                where (!exclude.Any(exc => string.Equals(exc.FullName, file.FullName, StringComparison.OrdinalIgnoreCase)) &&
                    deleteExts.Any(dlt => string.Equals(file.Extension, dlt, StringComparison.OrdinalIgnoreCase)))
                select file;

            foreach (var fi in lstFileInfos)
            {
                try
                {
                    fi.Delete();
                }
                catch
                {
                }
            }
        }

        /// 
        /// 判断文件是否被锁定
        /// 
        /// <param name="filePath">文件路径</param>
        public static bool IsFileLocked(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                try
                {
                    // Opening for read with FileShare.None fails while any other handle is open;
                    // every exception, access denied included, counts as locked, and a successful
                    // handle is closed at once.
                    using (File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None)) { }
                }
                catch
                {
                    return true;
                }
            }
            return false;
        }

        /// 
        /// Writes the given text to a file.
        /// If the file is overwritten, the content is replaced completely.
        /// By default, write using UTF-8 encoding format. 
        /// 
        /// <param name="fileFullName">the file full name to write</param>
        /// <param name="data">the data to write</param>
        public static bool ToFile(string fileFullName, string data)
        {
            // Any failure, for example a null path or a missing directory, is reported as false
            // instead of thrown; an existing file is overwritten.
            try
            {
                File.WriteAllText(fileFullName, data);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// 
        /// 检查文件后的合法性
        /// 
        /// <param name="_FileName">文件名</param>
        public static bool IsFileNameLegal(string _FileName)
        {
            if (string.IsNullOrEmpty(_FileName))
                return false;

            // Only the last path component is checked, so directory parts are ignored; a path
            // ending in a separator gives an empty name and fails.
            _FileName = Path.GetFileName(_FileName);
            if (string.IsNullOrEmpty(_FileName))
                return false;

            // 检测文件名是否存在非法字符
            if (-1 != _FileName.IndexOfAny(InvalidFileNameChars))
            {
                return false;
            }

            // 排除Windows下文件名最大长度（目录＋文件名+后缀名）
            if (_FileName.Length > 120)
            {
                return false;
            }

            return true;
        }

        /// 
        /// 获取临时文件的全路径
        /// 
        /// <param name="ext">temp file extension</param>
        /// <returns>the full path</returns>
        public static string GetTempFileName(string ext)
        {
            // An extension without a dot gets one, so "txt" and ".txt" both give a GUID-named path
            // in the temp folder; this branch only builds the path and creates no file.
            if (!string.IsNullOrEmpty(ext) && (!ext.StartsWith(@".")))
                ext = @"." + ext;
            // With no extension, Path.GetTempFileName creates an empty ".tmp" file and returns its
            // path.
            if (!string.IsNullOrEmpty(ext))
                return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ext);
            else
                return Path.GetTempFileName();
        }

        /// <summary>
        /// Sets the creation, last-write and last-access times of an existing file to one value; a
        /// null or missing file is ignored.
        /// </summary>
        public static void SetFileTimeStamp(FileInfo fi, DateTime dt)
        {
            if (null == fi) 
                return;
            // Refresh drops cached state so Exists reflects the disk now, not the moment the
            // FileInfo was created or last read.
            fi.Refresh();
            if (false == fi.Exists) 
                return;
            fi.CreationTime = dt;
            fi.LastWriteTime = dt;
            fi.LastAccessTime = dt;
        }
    }// end class ExFiles
}// end namespace DALRARIO
