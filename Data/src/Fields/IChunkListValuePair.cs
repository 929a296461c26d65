/*
 * Pairs a value with the list of chunks it was read from.
 */
using System;
using System.Collections.Generic;
using Data.Files;
using Utils.Streams;

namespace Data.Fields
{
    public interface IChunkListValuePair
    {
        Object Value { get; }
        List<Chunk> Source { get; }
    }
}
