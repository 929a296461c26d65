/*
 * Serializable record of a memory type and a stack of integer offsets; both are set only in the
 * constructor.
 */
using System;
using System.Collections.Generic;

namespace Logic.Sessions
{
    [Serializable]
    public class SessionMemory
    {
        public SessionMemory(MemoryType memType, Stack<Int32> fileOffsets)
        {
            MemType = memType;
            Offsets = fileOffsets;
        }

        public MemoryType MemType { get; private set; }

        public Stack<Int32> Offsets { get; private set; }
    }
}
