using Data;

namespace WPFComponents.ModelPresenter
{
    /// <summary>
    /// One event a file was attached to: the owning model, wrapped for display, and the event's
    /// direction. The model row is created in the source-event context, so it offers a jump back to
    /// its source.
    /// </summary>
    public class SourceEventVM
    {
        public SourceEventVM(SourceEvent sourceEvent)
        {
            Direction = sourceEvent.Direction;
            Model = new ModelVM(sourceEvent.Owner) { CreationContext = CreationContext.SourceEventVm };
        }

        public ModelVM Model { get; private set; }

        public EventDirection Direction { get; private set; }
    }
}
