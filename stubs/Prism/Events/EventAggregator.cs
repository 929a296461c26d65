// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Makes each event type on first request and returns the same instance afterwards, from any
    /// thread.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        /// <summary>
        /// The dispatcher of the thread that created the aggregator (the UI thread in the program);
        /// events made later on other threads still call their UIThread subscribers there.
        /// </summary>
        private readonly Dispatcher _uiDispatcher = Dispatcher.FromThread(Thread.CurrentThread);

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                EventBase existing;
                if (!_events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    if (_uiDispatcher != null)
                        existing.UIDispatcher = _uiDispatcher;
                    _events.Add(typeof(TEventType), existing);
                }
                return (TEventType)existing;
            }
        }
    }
}
