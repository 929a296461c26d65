using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Common.WPF.Services.Thumbnail
{
    /// <summary>
    /// Contract for a store of encoded thumbnail images keyed by string id, which can be emptied
    /// and written out to a stream or a file path.
    /// </summary>
    public interface IThumbnailContainer
    {
        Guid Id { get; }
        /// <summary>
        /// Edge length in pixels that stored thumbnails are expected to fit.
        /// </summary>
        int ThumbnailSize { get; }
        void AddThumbnail(string id, byte[] imageData);
        byte[] GetThumbnail(string id);

        void Clear();

        void Save(Stream stream);
        void Save(string path);
    }

    /// <summary>
    /// Mirrors the structured-storage STATFLAG values passed to Stat calls to control which fields
    /// are filled in.
    /// </summary>
    public enum STATFLAG : uint
    {
        STATFLAG_DEFAULT = 0,
        /// <summary>
        /// Leaves the name out of the returned statistics, so no name string has to be allocated or
        /// freed.
        /// </summary>
        STATFLAG_NONAME = 1,
        STATFLAG_NOOPEN = 2,
    }

    /// <summary>
    /// Storage access modes. Several members are zero (DIRECT, READ, FAILIFTHERE), so a flag test
    /// against them is always true; compare the relevant bit group instead.
    /// </summary>
    [Flags]
    public enum STGM : int
    {
        //
        // Summary:
        //     Indicates that, in direct mode, each change to a storage or stream element is
        //     written as it occurs. 
        DIRECT = 0x00000000,
        //
        // Summary:
        //     Changes to a storage or stream element are buffered and written to disk only
        //     when other code calls the IStorage::Commit or IStream::Commit methods on that
        //     element.
        TRANSACTED = 0x00010000,
        SIMPLE = 0x08000000,
        //
        // Summary:
        //     Indicates that you want to read data from the stream object. This is the default.
        READ = 0x00000000,
        //
        // Summary:
        //     Indicates that you want to write data to the stream object. Can be combined
        //     with STGM_READ for reading and writing.
        WRITE = 0x00000001,
        //
        // Summary:
        //     Indicates that you want to read from and write to the stream object.
        READWRITE = 0x00000002,
        /// <summary>
        /// The share modes form one group and only one should be chosen; 0x40 is not a superset of
        /// the other bits.
        /// </summary>
        SHARE_DENY_NONE = 0x00000040,
        SHARE_DENY_READ = 0x00000030,
        SHARE_DENY_WRITE = 0x00000020,
        //
        // Summary:
        //     Indicates that no other code can open the storage or stream object. This value
        //     can not be combined with the STGM_SHARE_DENY_READ or STGM_SHARE_DENY_WRITE values.
        SHARE_EXCLUSIVE = 0x00000010,
        PRIORITY = 0x00040000,
        //
        // Summary:
        //     Hints that the underlying file system should delete the file contents when the
        //     released pointer is the last reference to the storage or the byte array object.
        DELETEONRELEASE = 0x04000000,
        NOSCRATCH = 0x00100000,
        CREATE = 0x00001000,
        CONVERT = 0x00020000,
        FAILIFTHERE = 0x00000000,
        NOSNAPSHOT = 0x00200000,
        //
        // Summary:
        //     Provides direct single-writer multiple-reader access to transacted streams.
        DIRECT_SWMR = 0x00400000
    }

    /// <summary>
    /// Kind of element that a storage Stat call reports.
    /// </summary>
    public enum STGTY : int
    {
        //
        // Summary:
        //     Indicates that the object is a storage object, which is analogous to a directory
        //     in a file system.
        STGTY_STORAGE = 1,
        //
        // Summary:
        //     Indicates that the object is a stream object, which is analogous to a file in
        //     a file system.
        STGTY_STREAM = 2,
        /// <summary>
        /// Byte-array and property-set elements, beyond the storage and stream kinds.
        /// </summary>
        STGTY_LOCKBYTES = 3,
        STGTY_PROPERTY = 4
    }
}
