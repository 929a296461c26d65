/*
 * Exposes a System.IO.FileInfo through the IFileInfo members. Every property reads straight from
 * Fi, so Fi must be set before any of them is used.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using ICSharpCode.SharpZipLib.Zip;
using FileFormats;

namespace Parser.Media
{
    public class MediaFile : IFileInfo
    {
        #region members
        public System.IO.FileInfo Fi { get; set; }
        /// <summary>
        /// FileInfo caches file state, so this reflects the last refresh rather than the disk at
        /// this moment.
        /// </summary>
        public bool Exists
        {
            get { return Fi.Exists; }
        }

        public string Name
        { 
            get
            {
                return Fi.Name;
            }
        }
        public string FullName
        {
            get
            {
                return Fi.FullName;
            }
        }
        public long Length
        {
            get
            { 
                return Fi.Length; 
            }
        }

        public DateTime LastAccessTime
        {
            get 
            { 
                return Fi.LastAccessTime; 
            }
        }
        #endregion
    }
}
