/*
 * Builds file names for exported nodes. GetSafeName applies the override, the embedded and deleted
 * markers and sanitizing. It then can make the name unique through a shared, case-insensitive
 * cache of names already handed out per folder, which ClearCache resets.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using Services.Helpers;
using Services.Logger;

namespace Data.Files
{
    public static class NodeUtils
    {
        #region Methods
        /// <summary>
        /// If the lowercased folder/name was handed out before, this tries name_N.ext starting from
        /// that entry's counter and moves on while a file of that name exists on disk. With no such
        /// files, a second "a.txt" becomes "a_1.txt" and a third becomes "a_2.txt". The chosen name
        /// is then registered with a new counter, and TryAdd leaves any existing entry in place.
        /// </summary>
        private static string GetNameFromCache(string name, string path)
        {
            CacheEntry entry;
            var o = Path.Combine(path, name).ToLower();
            if (_cache.TryGetValue(o, out entry))
            {
                var nameWithoutExt = Path.GetFileNameWithoutExtension(name);
                var ext = Path.GetExtension(name);
                do
                {
                    name = string.Format("{0}_{1}{2}", nameWithoutExt, entry.Count, ext);
                    entry.Count++;
                    o = Path.Combine(path, name).ToLower();
                } while (File.Exists(o));
            }

            entry = new CacheEntry();
            _cache.TryAdd(o, entry);
            return name;
        }

        public static string GetSafeName(this Node file, string path, bool markDeleted, bool renameDuplicate, bool signEmbedded = false, bool shortName = false, string overriddenFileName = null)
        {
            var name = overriddenFileName ?? file.Name;
            // The .EMBEDDED suffix is added only to file nodes with children, and only when
            // signEmbedded is set.
            name = signEmbedded && (((file.Type & NodeType.File) == NodeType.File) && (file.Children.Count != 0)) ? name + ".EMBEDDED" : name;
            name = shortName
                       ? PathHelper.GetSafeFileName(PathHelper.CreateShortName(name, 0))
                       : PathHelper.GetSafeFileName(name);
            var pathNameWithoutExt = Path.GetFileNameWithoutExtension(name);
            var pathExt = Path.GetExtension(name);

            if (file.Deleted == DeletedState.Deleted)
            {
                if (markDeleted)
                {
                    // The marker goes before the extension, so "report.pdf" becomes
                    // "report.DELETED.pdf".
                    var ext = ".DELETED" + pathExt;
                    name = pathNameWithoutExt + ext;
                }
            }

           
                try
                {
                    if (!renameDuplicate)
                    {
                        return name;
                    }
                    name = GetNameFromCache(name, path);

                    return name;
                }
                catch (Exception)
                {
                    // Any exception during de-duplication falls back to the name before
                    // de-duplication.
                    return name;
                }
           
        }

        public static void ClearCache()
        {
            ServiceLog.Info("Utils - Clear path cache");
            _cache.Clear();
        }

        #endregion

        #region member variables
        private static readonly ConcurrentDictionary<string, CacheEntry> _cache = new ConcurrentDictionary<string, CacheEntry>();
        private class CacheEntry
        {
            private int _count;

            public CacheEntry()
            {
                Count = 1;
            }

            public int Count { get { return _count; } set { System.Threading.Interlocked.Exchange(ref _count, value); } }
        }
        #endregion

    }
}
