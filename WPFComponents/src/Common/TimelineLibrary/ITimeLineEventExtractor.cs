using System;

namespace Common.TimelineLibrary.Data
{
    /// <summary>
    /// Tells the timeline when one of its events happened.
    /// </summary>
    public interface ITimeLineEventExtractor
    {
        DateTimeOffset GetTimeStamp(object timeLineEvent);
    }
}
