/*
 * Pairs a Chunk with the MemoryRange that owns it; both are set in the constructor and cannot be
 * changed from outside the class.
 */
using Data.Memory;
using Utils.Streams;

namespace Presentation.DataControllers.DataContainers
{
    internal class Highlight
    {
        public Highlight(Chunk chunk, MemoryRange owner)
        {
            Chunk = chunk;
            Owner = owner;
        }

        public Chunk Chunk { get; private set; }

        public MemoryRange Owner { get; private set; }
    }
}
