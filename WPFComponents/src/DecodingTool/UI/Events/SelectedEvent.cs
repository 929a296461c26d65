using Microsoft.Practices.Prism.Events;

namespace WPFComponents.DecodingTool.UI.Events
{
    /// <summary>
    /// Published when an item (a database, table, column or row) is selected in one of the
    /// decoding tool's panes.
    /// </summary>
    public class SelectedEvent<T> : CompositePresentationEvent<SelectedEvent<T>.Payload>
    {
        public class Payload
        {
            public Payload(T item)
            {
                Item = item;
            }

            /// <summary>
            /// The selected item.
            /// </summary>
            public T Item { get; private set; }
        }
    }
}
