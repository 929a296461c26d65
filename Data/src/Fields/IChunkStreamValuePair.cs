/*
 * A settable pairing of a value with the ChunkStream it came from.
 */
using System;
using Data.Files;
using Utils.Streams;

namespace Data.Fields
{
    public interface IChunkStreamValuePair
    {
        Object Value { get; set; }
        ChunkStream Source { get; set; }
    }
}
