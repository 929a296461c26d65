/*
 * Enumerates tags, looks one up by string, and reports collection changes.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Data.Store
{
    public interface ITaggedFiles : IEnumerable<ITag>, INotifyCollectionChanged
    {
        ITag this[string tag] { get; }
    }
}
