/*
 * Keeps a live count of timeline events across a project's model collections and supplies those
 * events as table data. Collections are accepted by model type name, and a change to any of them
 * triggers a full recount. Until the project has finished loading, recounts run on a background
 * task woken by an auto-reset event, so a burst of changes collapses into fewer passes; after that
 * they run on the calling thread. Chats and journeys contribute their time-stamped messages and
 * waypoints rather than themselves.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Data.Files;
using Data.Store;
using Data.Models;
using Data.Models.LocationModels;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Logic.DataContent;
using Logic.Managers;
using Presentation.DataBinding;
using Presentation.DataBinding.Models;
using Utils.Collections;
using System.Windows;
using WPFComponents.WPFGrid;
using Common.Resources;

namespace Presentation.ViewModels.Tree
{
    public class TimeLineNode : BaseCollectionNode
    {
        private readonly ModelStore _modelStore;
        /// <summary>
        /// Holds the accepted collections; it is guarded by _collectionsLock when changed or
        /// counted.
        /// </summary>
        private List<IModelCollection> _modelCollections;
        /// <summary>
        /// Wakes the background count loop. Because it is auto-reset, several Set calls made while
        /// a count is running wake the loop only once more.
        /// </summary>
        private readonly AutoResetEvent _taskDoRefresh = new AutoResetEvent(false);
        private readonly object _collectionsLock = new object();
        /// <summary>
        /// Last computed count, which Count reads without locking.
        /// </summary>
        private int _total;
        /// <summary>
        /// Non-null while the background count loop runs. Refresh uses it to choose between
        /// signalling the loop and counting at once.
        /// </summary>
        private Task _refreshTask;

        public TimeLineNode(ModelStore modelStore, ITreeNode parent)
            : base(modelStore.DataStore.ProjectState.Guid, modelStore, parent, ResourceService.GetString("WpfTreeViewTimeLine"), "pack://application:,,,/Presentation;component/Resources/Images/Tree/Clock.png")
        {
            modelStore.CollectionChanged += Collection_CollectionChanged;

            NodeCategory = TreeNodeCategories.Analyze;

            _modelStore = modelStore;
            // Assigned before the task starts, because the task's first pass reads this list.
            _modelCollections = new List<IModelCollection>();
            IsCountVisible = true;
            _refreshTask = Task.Factory.StartNew(TaskRefresh);
            EventAggregator.GetEvent<ProjectLoadedEvent>().Subscribe(ProjectLoaded);
        }

        private void ProjectLoaded(ProjectEventArgs args)
        {
            // Load events for other projects are ignored. After the first matching event the
            // handler unsubscribes, so it runs only once.
            if (args.ProjectState.Guid == ProjectId)
            {
                EventAggregator.GetEvent<ProjectLoadedEvent>().Unsubscribe(ProjectLoaded);
                // The flag is set before the signal, so the woken loop sees it and exits.
                IsProjectLoaded = true;
                _taskDoRefresh.Set();
            }
        }

        public override bool CanBeOpened
        {
            get { return Count > 0; }
        }

        public override int Count
        {
            get
            {
                return _total;
            }
        }

        /// <summary>
        /// 1 means loaded and 0 means not yet; writes go through Interlocked.Exchange.
        /// </summary>
        private int _isProjectLoaded;

        private bool IsProjectLoaded
        {
            get { return _isProjectLoaded == 1; }
            set { Interlocked.Exchange(ref _isProjectLoaded, value ? 1 : 0); }
        }

        public override bool IsEmpty
        {
            get
            {
                // The node is reported as never empty, whatever the count.
                return false;
            }
        }

        /// <summary>
        /// While the project is not yet loaded, it counts and then waits for a signal. On exit it
        /// clears _refreshTask, so Refresh counts later changes synchronously.
        /// </summary>
        private void TaskRefresh()
        {
            while (!IsProjectLoaded)
            {
                RefreshCount();
                _taskDoRefresh.WaitOne();
            }
            Interlocked.Exchange(ref _refreshTask, null);
        }

        private void RefreshCount()
        {
            int count = 0;
            int i;
            // The lock covers only the loop. Storing _total and raising PropertyChanged happen
            // after the lock is released.
            lock (_collectionsLock)
            for (var x = 0; x < _modelCollections.Count; ++x)
            {
                var collection = _modelCollections[x];
                // The per-type rules must match GetTimelineContent so that Count equals the number
                // of rows shown. For example, a Call collection of 10 items where 6 have
                // IsTimeModel adds 6, and a Chat collection of two chats with 3 and 4 time-stamped
                // messages adds 7, not 2.
                switch (collection.ModelType.Name)
                {
                    case "BluetoothDevice":
                    case "Call":
                    case "SMS":
                    case "Email":
                    case "CalendarEntry":
                    case "Cookie":
                    case "InstalledApplication":
                    case "InstantMessage":
                    case "IPConnection":
                    case "Location":
                    case "LogEntry":
                    case "MMS":
                    case "Note":
                    case "VisitedPage":
                    case "Voicemail":
                    case "WebBookmark":
                    case "WirelessNetwork":
                        for (i = 0; i < collection.Count; ++i)
                        {
                            if ((collection[i] as Model).IsTimeModel)
                                count++;
                        }
                        break;
                    case "Chat":
                        {
                            var chats = collection as ModelCollection<Chat>;
                            for (i = 0; i < chats.Count; ++i)
                                count += chats[i].Messages.Where(m => m.IsTimeModel).Count();
                        }
                        break;
                    case "Journey":
                        {
                            var journeys = collection as ModelCollection<Journey>;
                            for (i = 0; i < journeys.Count; ++i)
                                count += journeys[i].WayPoints.Where(w => w.IsTimeModel).Count();
                        }
                        break;
                }
            }
            _total = count;
            OnPropertyChanged("Count");
        }

        /// <summary>
        /// Builds the flat list of time-stamped models with the same per-type rules as
        /// RefreshCount. Ordinary models are added directly, chats contribute their messages and
        /// journeys their waypoints.
        /// </summary>
        private IList<Model> GetTimelineContent()
        {
            var data = new List<Model>();
            for (var z = 0; z < _modelCollections.Count; ++z)
            {
                var collection = _modelCollections[z];
                switch (collection.ModelType.Name)
                {
                    case "BluetoothDevice":
                    case "Call":
                    case "SMS":
                    case "Email":
                    case "CalendarEntry":
                    case "Cookie":
                    case "InstalledApplication":
                    case "InstantMessage":
                    case "IPConnection":
                    case "Location":
                    case "LogEntry":
                    case "MMS":
                    case "Note":
                    case "VisitedPage":
                    case "Voicemail":
                    case "WebBookmark":
                    case "WirelessNetwork":
                        data.AddRange(collection.Cast<Model>().Where(model => model.IsTimeModel));
                        break;
                    case "Chat":
                        {
                            var chats = collection as ModelCollection<Chat>;
                            for (var x = 0; x < chats.Count; ++x)
                                data.AddRange(chats[x].Messages.Where(m => m.IsTimeModel));
                        }
                        break;
                    case "Journey":
                        {
                            var journeys = collection as ModelCollection<Journey>;
                            for (var x = 0; x < journeys.Count; ++x)
                                data.AddRange(journeys[x].WayPoints.Where(w => w.IsTimeModel));
                        }
                        break;
                }
            }
            return data;
        }

        /// <summary>
        /// Names the 19 model types the timeline accepts. A name added here must also be handled in
        /// RefreshCount and GetTimelineContent, or its collections are kept but contribute nothing.
        /// </summary>
        private static bool IsTimeLineModel(IModelCollection collection)
        {
            switch (collection.ModelType.Name)
            {
                case "BluetoothDevice":
                case "Call":
                case "SMS":
                case "Email":
                case "CalendarEntry":
                case "Cookie":
                case "InstalledApplication":
                case "InstantMessage":
                case "IPConnection":
                case "Location":
                case "LogEntry":
                case "MMS":
                case "Note":
                case "VisitedPage":
                case "Voicemail":
                case "WebBookmark":
                case "WirelessNetwork":
                case "Chat":
                case "Journey":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only collections whose model type the timeline accepts and returns false for
        /// others. The collection is added to the list before the recount, so the recount includes
        /// it.
        /// </summary>
        protected override bool OnAddItem(object newItem)
        {
            var collection = (IModelCollection)newItem;
            if (IsTimeLineModel(collection))
            {
                lock (_collectionsLock)
                    _modelCollections.Add(collection);
                collection.CollectionChanged += ModelCollection_CollectionChanged;
                Refresh();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Any change to a watched collection recounts everything rather than adjusting the total.
        /// </summary>
        private void ModelCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// While the background loop exists, this only signals it; after that it counts on the
        /// caller's thread.
        /// </summary>
        private void Refresh()
        {
            if (_refreshTask != null)
                _taskDoRefresh.Set();
            else
                RefreshCount();
        }

        /// <summary>
        /// Returns true even when the collection was not in the list. Unsubscribing stops further
        /// recounts caused by that collection.
        /// </summary>
        protected override bool OnRemoveItem(object oldItem)
        {
            var collection = (IModelCollection)oldItem;
            lock (_collectionsLock)
                _modelCollections.Remove(collection);
            collection.CollectionChanged -= ModelCollection_CollectionChanged;
            Refresh();
            return true;
        }

        /// <summary>
        /// Yields nothing unless the display method is Table. Both contents share one table, built
        /// when enumeration reaches this point, so their lambdas return data that is already built
        /// rather than loading it later.
        /// </summary>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Table)
            {
                var data = GetTimelineContent();
                var tableData = ModelBinder.BindTimelineTable(data, ProjectId);
                yield return new LazyLoadDataContent<ITableData>("WPFTable", ()=>tableData);

                yield return new LazyLoadDataContent<ITableData>("TimeLine", () => tableData);
            }

        }
    }
}
