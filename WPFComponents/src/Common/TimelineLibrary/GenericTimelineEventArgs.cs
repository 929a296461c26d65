using System;

namespace Common.TimelineLibrary.Controls
{
    /// <summary>
    /// What the user acted on in the timeline, e.g. the list of the events selected.
    /// </summary>
    public class GenericTimelineEventArgs : EventArgs
    {
        public GenericTimelineEventArgs(object parameter)
        {
            Parameter = parameter;
        }

        public object Parameter { get; private set; }
    }
}
