using System;

namespace Interfaces.Services
{
    /// <summary>
    /// Tells whether an item (by id, or the item itself) is left out of reports.
    /// </summary>
    public interface IReportExclusionService
    {
        bool IsExcluded(Guid id);

        bool IsExcluded(object obj);
    }
}
