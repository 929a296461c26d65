/*
 * Models a named, Guid-identified tag as a read-only node collection reporting property changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Data.Files;
using Utils.Collections;

namespace Data.Store
{
    public interface ITag : Utils.Collections.IReadOnlyCollection<Node>, INotifyPropertyChanged
    {
        string Name { get; }
        System.Guid Guid { get; }
    }
}
