/*
 * Reads one tar entry at a given offset: its 512-byte header, its data size rounded up to whole
 * blocks, and a sub-range over its data, which the archive walker uses to step forward and to
 * build file nodes.
 */
using System;
using System.Linq;
using Data.Memory;

namespace FileFormats.TAR
{
    public class TAREntry
    {
        public UInt64 OffsetInFile { get; private set; }
        public UInt64 EntrySizeWithPad { get; private set; }
        internal EntryHeader Header { get; private set; }
        public MemoryRange Data { get; private set; }

        public void ParseFromFile(MemoryRange mem, UInt64 entryOffset)
        {
            // A header that would run past the end of the range leaves every property at its
            // default.
            if (entryOffset + EntryHeader.TAR_BLOCK_SIZE > (UInt64)mem.Length)
                return;
            mem.seek((Int64)entryOffset);
            byte[] buff = new byte[EntryHeader.TAR_BLOCK_SIZE];
            mem.Read(buff, 0, EntryHeader.TAR_BLOCK_SIZE);
            // An all-zero block, as at the end of an archive, leaves Header null and
            // EntrySizeWithPad 0.
            if (buff.All(IsNull))
            {
                OffsetInFile = entryOffset + EntryHeader.TAR_BLOCK_SIZE;
                return;
            }

            Header = new EntryHeader();
            Header.Parse(buff);
            OffsetInFile = entryOffset + EntryHeader.TAR_BLOCK_SIZE;

            if (Header.FileSize > 0)
            {
                // The 32-bit cast keeps the low bits, which leaves the remainder mod 512
                // unchanged; 1000 bytes gives r = 488 and pads to 2 × 512 = 1024, while 512 bytes
                // stays 512.
                UInt32 r = (UInt32)Header.FileSize % EntryHeader.TAR_BLOCK_SIZE;
                EntrySizeWithPad = Header.FileSize;
                if (r > 0)
                    EntrySizeWithPad = ((Header.FileSize / EntryHeader.TAR_BLOCK_SIZE) + 1) * EntryHeader.TAR_BLOCK_SIZE;
            }
            // Data starts right after the header and is sized to FileSize, without the padding.
            if (Header.FileSize > 0 && ((Int64)OffsetInFile + (Int64)Header.FileSize) < mem.Length)
                Data = mem.GetSubRange((Int64)OffsetInFile, (Int64)Header.FileSize) as MemoryRange;
        }

        private static bool IsNull(byte b)
        {
            return b == 0;
        }
    }
}
