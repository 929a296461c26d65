/*
 * Serializable record of a project's MD5 and SHA256 strings, its size, and a key built from the
 * names of its file systems.
 */
using System;
using Data;
using Data.Files;
using System.Linq;

namespace Logic.Sessions
{
    [Serializable]
    public class SessionProjectHash
    {
        public string MD5 { get; set; }
        public string SHA256 { get; set; }
        public long Size { get; set; }
        public string FileSystems { get; set; }

        /// <summary>
        /// The names are sorted, with null names treated as empty, so file-system order doesn't
        /// change the key. For example, B and A give "A,B".
        /// </summary>
        public static string GetFileSystemsKey(ProjectState projectState)
        {
            return String.Join(",", projectState.DataStore.FileSystems.Select(delegate(FileSystem f) { return ((Node)f).Name ?? string.Empty; }).OrderBy((f)=>f));
        }
    }
}
