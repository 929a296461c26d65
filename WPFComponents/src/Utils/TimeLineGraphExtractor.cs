/*
 * Gives the timeline each event's timestamp by casting it to TimeLineModelVM; any other event type
 * throws InvalidCastException.
 */
using Common.TimelineLibrary.Data;
using System;
using WPFComponents.ModelPresenter;


namespace WPFComponents.Utils
{
    public class TimeLineGraphExtractor : ITimeLineEventExtractor
    {
        public DateTimeOffset GetTimeStamp(object timeLineEvent)
        {
            TimeLineModelVM vm = (TimeLineModelVM)timeLineEvent;
            return vm.TimeStamp;
        }
    }
}
