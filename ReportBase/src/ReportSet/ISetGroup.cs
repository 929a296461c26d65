using System;
using System.Collections;
using System.Collections.Generic;

namespace ReportBase.ReportSet
{
    /// <summary>
    /// One group of a report: items of one type under a name. Only active groups are reported.
    /// Count is the number of items reported; Total and TotalDeleted count every item the group
    /// was made from, excluded ones too.
    /// </summary>
    public interface ISetGroup : IEnumerable
    {
        string Name { get; set; }

        Type Type { get; }

        bool Active { get; set; }

        int Count { get; }

        int Total { get; }

        int TotalDeleted { get; }

        IEnumerable Items { get; }
    }

    public interface ISetGroup<T> : ISetGroup, IEnumerable<T>
    {
    }
}
