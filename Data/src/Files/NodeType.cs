using System;

namespace Data.Files
{
    /// <summary>
    /// Flags can be combined, for example File | Embedded = 0x0A.
    /// </summary>
    [Flags]
    public enum NodeType
    {
        // Other parts' names for the same flags come first: ToString of a flags value gives the
        // last of its names, so each value keeps its own name.
        Folder = Directory,
        DIRECTORY = Directory,
        FILE = File,
        Symlink = Link,
        Child = Embedded,
        Directory = 0x01,
        File = 0x02,
        Link = 0x04,
        Embedded = 0x08,

        /// <summary>
        /// A file that holds other files, e.g. an archive.
        /// </summary>
        Container = 0x10
    }
}
