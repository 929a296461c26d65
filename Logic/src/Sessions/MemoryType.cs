using System;

namespace Logic.Sessions
{
    /// <summary>
    /// Tells what a SessionMemory's offsets refer to; File is the default value.
    /// </summary>
    [Serializable]
    public enum MemoryType
    {
        File,
        MemoryNode,
        ImageNode,

        // Other names callers use for the same kinds.
        MemoryRange = MemoryNode,
        Image = ImageNode
    }
}
