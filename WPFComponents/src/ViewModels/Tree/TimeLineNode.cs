/*
 * Represents the timeline node of one project. It tracks the model collections that the base class
 * hands it through OnAddItem and OnRemoveItem, and shows how many time-bearing items they hold.
 * Counting is held back until ProjectLoadedEvent arrives for this project; until then the title
 * carries a "(...)" suffix and Refresh does nothing. After that, adding or removing a collection,
 * and any change inside a tracked collection, triggers a full recount. The table view gathers
 * items from the same collections, using the same rules as the count, and binds them into one
 * table.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using Common.Resources;
using Data.Models;
using Data.Store;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using WPFComponents.DataBinding.Models;
using WPFComponents.Docking;
using WPFComponents.Workspace;
using WPFComponents.WPFGrid;

namespace WPFComponents.ViewModels.Tree
{
    /// <summary>
    /// Class for time line node
    /// </summary>
    public class TimeLineNode : BaseCollectionNode
    {
        private readonly ModelStore _modelStore;
        /// <summary>
        /// Holds the collections received through OnAddItem. Each has
        /// ModelCollection_CollectionChanged attached until OnRemoveItem detaches it.
        /// </summary>
        private List<IModelCollection> _modelCollections;
        /// <summary>
        /// Keeps the plain resource title so the "(...)" suffix can be dropped once the project
        /// loads.
        /// </summary>
        private string _timeLineTitle = string.Empty;
        /// <summary>
        /// Set only by RefreshCount and returned by Count, so it stays 0 before the project loads.
        /// </summary>
        private int _total;
        /// <summary>
        /// Stored as an int so it can be written with Interlocked. A value of 1 means the project
        /// has loaded.
        /// </summary>
        private int _isProjectLoaded;
        
        #region Constructors
        /// <summary>
        /// Class for time line node
        /// </summary>
        public TimeLineNode(ModelStore modelStore, ITreeNode parent) : base
            (modelStore.DataStore.ProjectState.Guid,
            modelStore,
            parent,
            ResourceService.GetString("WpfTreeViewTimeLine"),
            @"pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Clock.png")
        {
            modelStore.CollectionChanged += Collection_CollectionChanged;
            _timeLineTitle = Title;
            // For example, a title "Timeline" is shown as "Timeline (...)" until this project
            // loads.
            Title = string.Format("{0} (...)", Title);
            NodeCategory = TreeNodeCategories.TimeLine;
            _modelStore = modelStore;
            _modelCollections = new List<IModelCollection>();
            IsCountVisible = true;
            // The handler unsubscribes itself on the first matching load, so later loads of other
            // projects are ignored.
            EventAggregator.GetEvent<ProjectLoadedEvent>().Subscribe(ProjectLoaded);
        }

        private void ProjectLoaded(ProjectEventArgs args)
        {
            if (args.ProjectState.Guid == ProjectId)
            {
                // The flag must be set before Refresh, because Refresh returns early while
                // IsProjectLoaded is false.
                EventAggregator.GetEvent<ProjectLoadedEvent>().Unsubscribe(ProjectLoaded);
                IsProjectLoaded = true;
                Title = _timeLineTitle;
                Refresh();
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Gets a value indicating whether this node can be opened. 
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can be opened; otherwise, <c>false</c>.
        /// </value>
        public override bool CanBeOpened
        {
            // This depends on the cached total, so the node cannot be opened before load or when
            // no item carries time data.
            get { return Count > 0; }
        }

        /// <summary>
        /// Gets the number of timeline items.
        /// </summary>
        public override int Count
        {
            get { return _total; }
        }

        /// <summary>
        /// Gets a value indicating whether the project is loaded.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the project is loaded; otherwise, <c>false</c>.
        /// </value>
        private bool IsProjectLoaded
        {
            // A plain read of an int is atomic, so only the write goes through Interlocked.
            get { return _isProjectLoaded == 1; }
            set
            {
                int intValue = (value == true) ? 1 : 0;
                Interlocked.Exchange(ref _isProjectLoaded, intValue);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this node is empty.
        /// </summary>
        /// <value>
        /// 	Always <c>false</c>.
        /// </value>
        public override bool IsEmpty
        {
            get
            {
                return false;
            }
        }

        private void RefreshCount()
        {
            int count = 0;
            // A TimeLineModel collection counts only the models with IsTimeModel set. An
            // ISupportTimeLine collection counts every entry in each model's TimeLineItems. Other
            // collections add nothing, and a collection matching both interfaces is counted only
            // by the first rule. For example, 3 timeline models with 2 flagged, plus 2 models
            // holding 4 and 1 items, give 2 + 5 = 7.
            for (int i = 0; i < _modelCollections.Count; i++)
            {
                IModelCollection collection = _modelCollections[i];
                if (collection is IEnumerable<TimeLineModel>)
                {
                    count += (collection as IEnumerable<TimeLineModel>).Count(model => model.IsTimeModel);
                }
                else if (collection is IEnumerable<ISupportTimeLine>)
                {
                    count += (collection as IEnumerable<ISupportTimeLine>).Sum(model => model.TimeLineItems.Count());
                }
            }
            _total = count;
            // The change is raised after _total is updated, so bound views read the new value.
            OnPropertyChanged("Count");
        }

        private IList<Model> GetTimelineContent()
        {
            // Uses the same selection rules as RefreshCount, so the table has Count rows when
            // nothing changed in between.
            List<Model> timelineContent = new List<Model>();
            for (int i = 0; i < _modelCollections.Count; i++)
            {
                IModelCollection collection = _modelCollections[i];
                if (collection is IEnumerable<TimeLineModel>)
                {
                    timelineContent.AddRange((collection as IEnumerable<TimeLineModel>).Where(model => model.IsTimeModel));
                }
                else if (collection is IEnumerable<ISupportTimeLine>)
                {
                    timelineContent.AddRange((collection as IEnumerable<ISupportTimeLine>).SelectMany(model => model.TimeLineItems));
                }
            }
            return timelineContent;
        }

        /// <summary>
        /// Fires when an item is added to one of its node collections.
        /// </summary>
        /// <param name="newItem">The new item.</param>
        protected override bool OnAddItem(object newItem)
        {
            IModelCollection collection = (IModelCollection) newItem;
            // The collection is added and hooked before Refresh, so the recount includes it.
            _modelCollections.Add(collection);
            collection.CollectionChanged += ModelCollection_CollectionChanged;
            Refresh();
            return true;
        }

        private void ModelCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every kind of change, whatever its action, recounts across all tracked collections.
            Refresh();
        }

        private void Refresh()
        {
            if (!IsProjectLoaded)
                return;
            RefreshCount();
        }

        /// <summary>
        /// Fires when an item is removed from one of its node collections.
        /// </summary>
        /// <param name="oldItem">The old item.</param>
        protected override bool OnRemoveItem(object oldItem)
        {
            IModelCollection collection = (IModelCollection)oldItem;
            // Detaching here stops a removed collection from triggering further recounts.
            _modelCollections.Remove(collection);
            collection.CollectionChanged -= ModelCollection_CollectionChanged;
            Refresh();
            return true;
        }
        #endregion

        #region IDataSource Members

        /// <summary>
        /// Retrieves all the data contents this node feeds.
        /// </summary>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // Only the table view yields contents; any other display method yields nothing.
            if (displayMethod == DisplayMethod.TableView)
            {
                // Items are gathered and bound when enumeration reaches this point. Both lazy
                // contents then return this same table instance.
                IList<Model> timelineContent = GetTimelineContent();
                ITableData tableData = ModelBinder.BindTimelineTable(timelineContent, ProjectId);

                yield return new Logic.DataContent.LazyLoadDataContent<ITableData>("WPFTable", () => tableData);
                yield return new Logic.DataContent.LazyLoadDataContent<ITableData>("TimeLine", () => tableData);
            }
        }
        #endregion
    }
}
