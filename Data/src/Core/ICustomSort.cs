/*
 * An IComparer that also carries the column and direction it sorts by.
 */
using System.Collections;
using System.ComponentModel;

namespace Data.Core
{
    public interface ICustomSort : IComparer
    {
        ListSortDirection Direction { get; set; }
        string Column { get; set; }
    }
}
