using System;
using System.Collections.Generic;
using System.IO;
using Zalvetor.Common.Services.Infrastructure;
using Data.Files;
using Services.Application;
using Services.Helpers;

namespace Logic.Services.FileSave
{
    /// <summary>
    /// Copies data out of the project into temp files, for programs outside that need a path. A
    /// copy goes to &lt;temp&gt;\&lt;product&gt;\&lt;purpose&gt;\&lt;data id&gt;\&lt;file name&gt; and is written once: while it
    /// is written IsWorking is true for its id, and a copy of the full length is reused.
    /// </summary>
    public static class FileSaveService
    {
        private static readonly object _sync = new object();
        private static readonly HashSet<Guid> _working = new HashSet<Guid>();

        /// <summary>
        /// The temp file holding the node's data.
        /// </summary>
        public static string EnsureDataInTempFile(Node node, string purpose)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (node.Data == null)
            {
                throw new ArgumentException("The node has no data.", "node");
            }
            return EnsureDataInTempFile(node.Name, node.Data.Unique, node.Data, purpose);
        }

        /// <summary>
        /// The temp file holding the stream, written when it is not there yet.
        /// </summary>
        public static string EnsureDataInTempFile(string fileName, Guid id, Stream stream, string purpose)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            var folder = Path.Combine(TempRoot, PathHelper.GetSafeFileName(purpose ?? string.Empty), id.ToString("N"));
            var path = Path.Combine(folder, PathHelper.GetSafeFileName(string.IsNullOrEmpty(fileName) ? id.ToString("N") : fileName));

            lock (_sync)
            {
                while (_working.Contains(id))
                {
                    System.Threading.Monitor.Wait(_sync);
                }
                if (File.Exists(path) && new FileInfo(path).Length == stream.Length)
                {
                    return path;
                }
                _working.Add(id);
            }

            try
            {
                Directory.CreateDirectory(folder);
                using (var target = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    lock (stream)
                    {
                        stream.Position = 0;
                        stream.CopyTo(target);
                    }
                }
                return path;
            }
            catch
            {
                try
                {
                    File.Delete(path);
                }
                catch (IOException)
                {
                }
                throw;
            }
            finally
            {
                lock (_sync)
                {
                    _working.Remove(id);
                    System.Threading.Monitor.PulseAll(_sync);
                }
            }
        }

        /// <summary>
        /// Whether the data with this id is being written to its temp file.
        /// </summary>
        public static bool IsWorking(Guid id)
        {
            lock (_sync)
            {
                return _working.Contains(id);
            }
        }

        /// <summary>
        /// A name for fileName in folder that no file there has: fileName itself, else
        /// "name(2).ext", "name(3).ext" and so on (PathHelper's safe-name rule).
        /// </summary>
        public static string CreateDuplicateName(string folder, string fileName)
        {
            return PathHelper.GetSafeFileName(folder, fileName);
        }

        private static string TempRoot
        {
            get
            {
                var application = ServiceManager.Get<ApplicationService>();
                var product = application != null ? application.Product : null;
                return Path.Combine(Path.GetTempPath(), string.IsNullOrEmpty(product) ? "Temp" : PathHelper.GetSafeFileName(product));
            }
        }
    }
}
