/*
 * Implementers expose the timeline entries they contribute as an enumerable.
 */
using System.Collections.Generic;

namespace Data.Models
{
    public interface ISupportTimeLine
    {
        IEnumerable<TimeLineModel> TimeLineItems { get; }
    }
}
