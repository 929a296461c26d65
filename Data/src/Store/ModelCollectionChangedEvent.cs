/*
 * Defines a Prism aggregator event that reports a change to a model collection. It carries the
 * action, the removed and added items, and the collection that changed.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

using Microsoft.Practices.Prism.Events;

namespace Data.Store
{

    /// <summary>
    /// Follows the shape of NotifyCollectionChangedEventArgs but also names the source collection,
    /// so one subscriber can tell collections apart.
    /// </summary>
    public class ModelCollectionChangedEventArgs : EventArgs
    {
        public ModelCollectionChangedEventArgs(IModelCollection collection,
            NotifyCollectionChangedAction action, IList oldItems, IList newItems)
        {
            Action = action;
            OldItems = oldItems;
            NewItems = newItems;
            ModelCollection = collection;
        }

        public IList OldItems { get; private set; }
        public IList NewItems { get; private set; }
        public NotifyCollectionChangedAction Action { get; private set; }
        public IModelCollection ModelCollection { get; private set; }
    }

    public class ModelCollectionChangedEvent : CompositePresentationEvent<ModelCollectionChangedEventArgs>
    {
        public ModelCollectionChangedEvent() { }
    }
}
