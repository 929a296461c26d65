// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System.Threading;
using System.Windows.Threading;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Base of the events that an <see cref="IEventAggregator"/> hands out. It keeps the WPF
    /// dispatcher on which subscribers that asked for <see cref="ThreadOption.UIThread"/> are called.
    /// </summary>
    public abstract class EventBase
    {
        protected EventBase()
        {
            // FromThread only looks: a thread without a dispatcher gets none made for it.
            UIDispatcher = Dispatcher.FromThread(Thread.CurrentThread);
        }

        /// <summary>
        /// The dispatcher of the thread that created the event, or the one its aggregator gives it.
        /// Null when there was none; UIThread subscribers then run on the publisher's thread.
        /// </summary>
        internal Dispatcher UIDispatcher { get; set; }
    }
}
