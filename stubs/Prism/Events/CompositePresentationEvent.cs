// Stand-in for Prism 4 (Microsoft.Practices.Prism), written for this project from the calls its parts make.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// An event with a payload of type <typeparamref name="TPayload"/>. Subscribers are held weakly
    /// unless they ask to be kept alive; a subscriber whose object has been collected is dropped at
    /// the next publish.
    /// </summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private sealed class Subscription
        {
            public DelegateReference Action;
            public DelegateReference Filter;
            public ThreadOption ThreadOption;
            public SubscriptionToken Token;
        }

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            return Subscribe(action, ThreadOption.PublisherThread);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        /// <summary>
        /// The filter, when given, is asked on the publisher's thread and the action runs only for
        /// payloads it accepts. It is held as weakly or strongly as the action.
        /// </summary>
        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            var subscription = new Subscription
            {
                Action = new DelegateReference(action, keepSubscriberReferenceAlive),
                Filter = filter == null ? null : new DelegateReference(filter, keepSubscriberReferenceAlive),
                ThreadOption = threadOption,
                Token = new SubscriptionToken()
            };
            lock (_subscriptions)
                _subscriptions.Add(subscription);
            return subscription.Token;
        }

        /// <summary>
        /// Calls every live subscriber whose filter accepts the payload, in the order they
        /// subscribed. Publisher-thread subscribers run before this returns, and an exception from
        /// one of them reaches the publisher.
        /// </summary>
        public virtual void Publish(TPayload payload)
        {
            var targets = new List<Tuple<Action<TPayload>, Predicate<TPayload>, ThreadOption>>();
            lock (_subscriptions)
            {
                for (int i = 0; i < _subscriptions.Count; i++)
                {
                    var subscription = _subscriptions[i];
                    var action = (Action<TPayload>)subscription.Action.Delegate;
                    var filter = subscription.Filter == null ? null : (Predicate<TPayload>)subscription.Filter.Delegate;
                    if (action == null || (subscription.Filter != null && filter == null))
                    {
                        // The subscriber's object has been collected.
                        _subscriptions.RemoveAt(i--);
                        continue;
                    }
                    targets.Add(Tuple.Create(action, filter, subscription.ThreadOption));
                }
            }

            foreach (var target in targets)
            {
                if (target.Item2 == null || target.Item2(payload))
                    Deliver(target.Item1, target.Item3, payload);
            }
        }

        private void Deliver(Action<TPayload> action, ThreadOption threadOption, TPayload payload)
        {
            switch (threadOption)
            {
                case ThreadOption.UIThread:
                    Dispatcher dispatcher = UIDispatcher;
                    if (dispatcher != null)
                    {
                        dispatcher.BeginInvoke(DispatcherPriority.Normal, action, payload);
                        return;
                    }
                    break;
                case ThreadOption.BackgroundThread:
                    ThreadPool.QueueUserWorkItem(state => action(payload));
                    return;
            }
            action(payload);
        }

        /// <summary>
        /// Ends the first subscription that calls this method on this object; does nothing when
        /// there is none.
        /// </summary>
        public virtual void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (_subscriptions)
            {
                int index = _subscriptions.FindIndex(s => s.Action.Matches(subscriber));
                if (index >= 0)
                    _subscriptions.RemoveAt(index);
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (_subscriptions)
                _subscriptions.RemoveAll(s => s.Token == token);
        }

        public virtual bool Contains(Action<TPayload> subscriber)
        {
            lock (_subscriptions)
                return _subscriptions.Exists(s => s.Action.Matches(subscriber));
        }

        public virtual bool Contains(SubscriptionToken token)
        {
            lock (_subscriptions)
                return _subscriptions.Exists(s => s.Token == token);
        }
    }
}
