/*
 * Keeps one observable list of nodes per fixed file category and fills those lists from tag events
 * for a single project. The constructor creates the nine category lists, then subscribes
 * OnTagAction to TagActionEvent through the event aggregator. OnTagAction adds a node to, or
 * removes it from, the list whose key equals the event's tag. Readers get a list through the
 * string indexer, and Dispose unsubscribes the handler.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using Zalvetor.Common.Services.Infrastructure;

using Data.Files;
using Data.Tags;

using Microsoft.Practices.Prism.Events;

namespace Data.Store
{
    public sealed class DataFilesCollection : INotifyCollectionChanged, IDisposable
    {
        /// <summary>
        /// Keys are the category names, and lookups use the dictionary's default string comparer,
        /// so they are case-sensitive.
        /// </summary>
        readonly Dictionary<string, ObservableCollection<Node>> _collectionDict = new Dictionary<string, ObservableCollection<Node>>();

        private readonly Guid _projectId;
        /// <summary>
        /// This field is static, so all instances share it and each constructor replaces it;
        /// Dispose unsubscribes through whichever aggregator was stored last.
        /// </summary>
        static IEventAggregator _eventAggregator;

        public DataFilesCollection(Guid projectId)
        {
            _projectId = projectId;

            _eventAggregator = ServiceManager.Get<IEventAggregator>();
            if (_eventAggregator == null)
            {
                throw new Exception("IEventAggregator is missing");
            }

            Add("Image", new ObservableCollection<Node>());
            Add("Video", new ObservableCollection<Node>());
            Add("Audio", new ObservableCollection<Node>());
            Add("Text", new ObservableCollection<Node>());
            Add("Database", new ObservableCollection<Node>());
            Add("Application", new ObservableCollection<Node>());
            Add("Configuration", new ObservableCollection<Node>());
            Add("Document", new ObservableCollection<Node>());
            Add("Uncategorized", new ObservableCollection<Node>());

            _eventAggregator.GetEvent<TagActionEvent>().Subscribe(OnTagAction);
        }

        void OnTagAction(TagActionEventArgs eventArgs)
        {
            // Events for other projects are ignored, so several instances can listen on the same
            // aggregator.
            if (!eventArgs.ProjectId.Equals(_projectId)) return;

            // A tag that is not one of the nine keys yields null and the event is dropped; for
            // example, tag "Image" reaches the image list but "image" does not.
            var coll = this[eventArgs.Tag];
            if (coll == null)
            {
                return;
            }

            switch (eventArgs.Action)
            {
                case TagAction.Add:
                    coll.Add(eventArgs.Node);
                    break;
                case TagAction.Remove:
                    coll.Remove(eventArgs.Node);
                    break;
                default:
                    // Any action other than Add or Remove throws from inside the event handler.
                    throw new NotSupportedException(eventArgs.Action.ToString());
            }
        }

        /// <summary>
        /// Returns null for an unknown key instead of throwing.
        /// </summary>
        public ObservableCollection<Node> this[string type]
        {
            get
            {
                ObservableCollection<Node> collection = null;

                _collectionDict.TryGetValue(type, out collection);

                return collection;
            }
        }

        private void Add(string dataFilesType, ObservableCollection<Node> list)
        {
            // Dictionary.Add throws on a duplicate key, so each category can exist only once; the
            // change event carries the new list as its item.
            _collectionDict.Add(dataFilesType, list);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, this[dataFilesType]));
        }

        #region INotifyCollectionChanged Members

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // A second call returns here, so the handler is unsubscribed only once.
            if (IsDisposed)
                return;

            Dispose(true);

            // Set as disposed.
            IsDisposed = true;

            // Prevent GC from calling Finalize, since Dispose was called.
            GC.SuppressFinalize(this);
    
        }

        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                _eventAggregator.GetEvent<TagActionEvent>().Unsubscribe(OnTagAction);
            }
        }

        public bool IsDisposed { get; private set; }
        #endregion
    }
}
