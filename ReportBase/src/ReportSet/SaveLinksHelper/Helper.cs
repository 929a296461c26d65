using System;
using System.Collections.Generic;

namespace ReportBase.ReportSet.SaveLinksHelper
{
    /// <summary>
    /// Where the report put the copy of a file and its thumbnail, by the id of the file or of the
    /// model that holds it: the saved (full) path first, then the path relative to the report's
    /// folder that the report links to. Filled by Report.SaveDataFiles for the report being
    /// written; an id with no copy gives null.
    /// </summary>
    public static class Helper
    {
        private static readonly object _sync = new object();
        private static readonly Dictionary<Guid, Tuple<string, string>> _paths = new Dictionary<Guid, Tuple<string, string>>();
        private static readonly Dictionary<Guid, Tuple<string, string>> _thumbnails = new Dictionary<Guid, Tuple<string, string>>();

        public static Tuple<string, string> GetPath(Guid id)
        {
            return Get(_paths, id);
        }

        public static Tuple<string, string> GetThumbnailPath(Guid id)
        {
            return Get(_thumbnails, id);
        }

        public static void SetPath(Guid id, string savedPath, string relativePath)
        {
            Set(_paths, id, savedPath, relativePath);
        }

        public static void SetThumbnailPath(Guid id, string savedPath, string relativePath)
        {
            Set(_thumbnails, id, savedPath, relativePath);
        }

        public static void Clear()
        {
            lock (_sync)
            {
                _paths.Clear();
                _thumbnails.Clear();
            }
        }

        private static Tuple<string, string> Get(Dictionary<Guid, Tuple<string, string>> paths, Guid id)
        {
            lock (_sync)
            {
                Tuple<string, string> path;
                return paths.TryGetValue(id, out path) ? path : null;
            }
        }

        private static void Set(Dictionary<Guid, Tuple<string, string>> paths, Guid id, string savedPath, string relativePath)
        {
            lock (_sync)
            {
                paths[id] = Tuple.Create(savedPath, relativePath);
            }
        }
    }
}
