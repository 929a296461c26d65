using System;

namespace Data.Files
{
    /// <summary>
    /// Flags can be combined, for example File | Embedded = 0x0A.
    /// </summary>
    [Flags]
    public enum NodeType
    {
        Directory = 0x01,
        File = 0x02,
        Link = 0x04,
        Embedded = 0x08
    }
}
