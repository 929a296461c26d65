using Microsoft.Practices.Prism.Events;

namespace WPFComponents.DecodingTool.UI.Events
{
    /// <summary>
    /// Published when an item (a database) has been loaded into the decoding tool.
    /// </summary>
    public class LoadedEvent<T> : CompositePresentationEvent<LoadedEvent<T>.Payload>
    {
        public class Payload
        {
            public Payload(T item)
            {
                Item = item;
            }

            /// <summary>
            /// The loaded item.
            /// </summary>
            public T Item { get; private set; }
        }
    }
}
