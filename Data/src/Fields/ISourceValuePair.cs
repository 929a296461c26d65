/*
 * Pairs a value with its MemoryRange source; the writable form redeclares both with setters and
 * adds entity-key identity.
 */
using Data.EntityKey;
using Data.Files;
using Data.Memory;

namespace Data.Fields
{
    public interface IReadOnlySourceValuePair
    {
        object Value { get; }
        MemoryRange Source { get; }
    }

    public interface ISourceValuePair :
        IReadOnlySourceValuePair,
        IUniqueInfo
    {
        new object Value { get; set; }
        new MemoryRange Source { get; set; }
    }
}
