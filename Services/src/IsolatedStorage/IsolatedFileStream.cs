/*
 * Gives the application a working area under AppFolder (the temp path plus the product name).
 * Callers get unique directories per identifier and unique file paths inside them, and open
 * FileStreams are tracked per path. A file path must first be registered through
 * CreateIsolatedFilePath or CreateIsolatedFilePathExact, because CreateIsolatedFile rejects
 * unregistered paths. IsolatedFileStream.Dispose routes back to CloseIsolatedFile, which disposes
 * the underlying stream and removes it from its path's list. CloseAll deletes every subfolder of
 * AppFolder, but only when no other process with the same name is running.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Zalvetor.Common.Services.Infrastructure;
using Services.Helpers;
using Utils.LongPaths;

namespace Services.IsolatedStorage
{
    public class IsolatedFileStream : FileStream, IDisposable
    {
        internal IsolatedFileStream(IsolatedPath path, FileMode mode, FileAccess access, FileShare share)
            : base(path.Path, mode, access, share)
        {
        }

        /// <summary>
        /// Because the class lists IDisposable again, calls through IDisposable, such as a using
        /// block, reach this method. A call through a FileStream or Stream reference disposes the
        /// stream directly and skips unregistering.
        /// </summary>
        public new void Dispose()
        {
            IsolatedStorageService.CloseIsolatedFile(this);
        }
    }

    /// <summary>
    /// Hands out per-session folders and files under AppFolder and tracks the open streams of each
    /// file path. _isolatedFiles and _openedStream are changed under a lock on _isolatedFiles.
    /// </summary>
    public static class IsolatedStorageService
    {
        /// <summary>
        /// Maps each registered file path to its open streams. The list is empty until
        /// CreateIsolatedFile opens one.
        /// </summary>
        private static readonly Dictionary<IsolatedPath, List<IsolatedFileStream>> _isolatedFiles;
        /// <summary>
        /// Reverse map from each stream to its path. CloseIsolatedFile uses it to find the path's
        /// list.
        /// </summary>
        private static readonly Dictionary<IsolatedFileStream, IsolatedPath> _openedStream;
        /// <summary>
        /// Caches directories by identifier, so repeated GetSharedIsolatedPath calls return the
        /// same IsolatedPath.
        /// </summary>
        private static readonly Dictionary<String, IsolatedPath> _sharedIsolatedPaths;
        public static String AppFolder
        {
            // Computed on each access. It needs ApplicationService to be registered.
            get { return System.IO.Path.Combine(System.IO.Path.GetTempPath(), ServiceManager.Get<Application.ApplicationService>().Product); }
        }

        static IsolatedStorageService()
        {
            _isolatedFiles = new Dictionary<IsolatedPath, List<IsolatedFileStream>>();
            _openedStream = new Dictionary<IsolatedFileStream, IsolatedPath>();
            _sharedIsolatedPaths = new Dictionary<String, IsolatedPath>();
            // Runs on first use of the class, so AppFolder exists before any path is created under
            // it.
            if (!Directory.Exists(AppFolder))
            {
                Directory.CreateDirectory(AppFolder);
            }
        }

        public static IsolatedPath CreateIsolatedPath(String identifier)
        {
            return CreateIsolatedPathInternal(identifier, 0);
        }

        public static IsolatedPath GetSharedIsolatedPath(String identifier)
        {
            IsolatedPath isolatedPath;
            if (!_sharedIsolatedPaths.TryGetValue(identifier, out isolatedPath))
            {
                isolatedPath = CreateIsolatedPathInternal(identifier, 0);
                _sharedIsolatedPaths.Add(identifier, isolatedPath);
            }

            return isolatedPath;
        }

        /// <summary>
        /// Example: identifier "a/b" becomes "a_b", and "AppFolder\a_b_0" is tried first. If that
        /// directory exists, "a_b_1" is tried next, and so on. The first free directory is created.
        /// </summary>
        private static IsolatedPath CreateIsolatedPathInternal(String identifier, Int32 id)
        {
            identifier = PathHelper.GetSafeFileName(identifier);
            String path = System.IO.Path.Combine(AppFolder, String.Format("{0}_{1}", identifier, id));
            if (Directory.Exists(path))
            {
                return CreateIsolatedPathInternal(identifier, id + 1);
            }

            Directory.CreateDirectory(path);
            return new IsolatedPath(path);
        }

        public static IsolatedPath CreateIsolatedFilePath(IsolatedPath isolatedPath, String name)
        {
            return CreateIsolatedFilePathInternal(isolatedPath, name, 0);
        }
        /// <summary>
        /// Uses the sanitized name with no suffix. It returns null if that file already exists on
        /// disk, and registers the path only if it is not a key yet.
        /// </summary>
        public static IsolatedPath CreateIsolatedFilePathExact(IsolatedPath isolatedPath, String name)
        {
            name = PathHelper.GetSafeFileName(name);
            String path = System.IO.Path.Combine(isolatedPath.Path, name);
            if (File.Exists(path))
            {
                return null;
            }

            IsolatedPath filePath = new IsolatedPath(path);
            lock(_isolatedFiles)
            {
                if (!_isolatedFiles.ContainsKey(filePath))
                {
                    _isolatedFiles.Add(filePath, new List<IsolatedFileStream>());
                }
            }

            return filePath;
        }

        public static IsolatedPath CreateIsolatedFilePath(String path, String name)
        {
            IsolatedPath isolatedPath = CreateIsolatedPath(path);
            return CreateIsolatedFilePath(isolatedPath, name);
        }

        private static IsolatedPath CreateIsolatedFilePathInternal(IsolatedPath isolatedPath, String name, Int32 id)
        {
            name = PathHelper.GetSafeFileName(name);
            // The counter goes after the whole name, extension included. For example, "log.txt"
            // becomes "log.txt_0".
            String path = String.Format("{0}{1}{2}_{3}", isolatedPath.Path, System.IO.Path.DirectorySeparatorChar, name, id);
            if (File.Exists(path))
            {
                return CreateIsolatedFilePathInternal(isolatedPath, name, id + 1);
            }

            IsolatedPath filePath = new IsolatedPath(path);
            lock(_isolatedFiles)
            {
                // A path can be registered before any file exists on disk. Such a path counts as
                // taken, so the next counter is tried.
                if (_isolatedFiles.ContainsKey(filePath))
                {
                    return CreateIsolatedFilePathInternal(isolatedPath, name, id + 1);
                }

                _isolatedFiles.Add(filePath, new List<IsolatedFileStream>());
            }

            return filePath;
        }

        public static IsolatedFileStream CreateIsolatedFile(IsolatedPath isolatedFilePath, FileMode mode, FileAccess access, FileShare share)
        {
            // Only paths handed out by CreateIsolatedFilePath or CreateIsolatedFilePathExact are
            // accepted.
            if (!_isolatedFiles.ContainsKey(isolatedFilePath))
            {
                throw new ArgumentException("Invalid isolated file path");
            }

            String dir = System.IO.Path.GetDirectoryName(isolatedFilePath.Path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // The file is opened before taking the lock, and only the registration happens under
            // it.
            IsolatedFileStream stream = new IsolatedFileStream(isolatedFilePath, mode, access, share);
            lock(_isolatedFiles)
            {
                _isolatedFiles[isolatedFilePath].Add(stream);
                _openedStream.Add(stream, isolatedFilePath);
            }

            return stream;
        }

        private static Boolean IsOneInstance
        {
            get
            {
                // True when exactly one process has this process's name.
                return Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length == 1;
            }
        }

        public static void CloseAll()
        {
            // When other instances are running, their folders under AppFolder are left in place.
            if (!IsOneInstance)
            {
                return;
            }

            DeleteUnusedFolders();
        }

        private static void DeleteUnusedFolders()
        {
            try
            {
                // Deletes every subfolder recursively with long-path support. A folder that fails
                // to delete is skipped, and a failure to list the folders is ignored. Tracked
                // streams are not closed here.
                foreach (String folder in LongDirectory.GetDirectories(AppFolder))
                {
                    try
                    {
                        LongDirectory.Delete(folder, true);
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public static void CloseIsolatedFile(IsolatedFileStream stream)
        {
            IsolatedPath path;
            lock(_isolatedFiles)
            {
                // A stream not opened through CreateIsolatedFile throws ArgumentException.
                if (!_openedStream.TryGetValue(stream, out path))
                {
                    throw new ArgumentException("Invalid isolated file stream");
                }

                List<IsolatedFileStream> list = _isolatedFiles[path];
                // The cast to Stream calls the base Dispose instead of IsolatedFileStream's own,
                // so this does not recurse. Disposal errors are swallowed so the stream is still
                // removed from its path's list.
                try
                {
                    // Close it.
                    ((Stream)stream).Dispose();
                }
                catch { }

                list.Remove(stream);
            }
        }
    }

}
