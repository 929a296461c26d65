/*
 * Counts the time-line items across a project's model collections and shows the total in this
 * node's caption. The node watches the model store, so collections whose model type is on a fixed
 * list are subscribed as they appear and unsubscribed as they go. Add and Remove events from those
 * collections adjust a running count. When the project finishes loading, the count is rebuilt by
 * scanning every collection, and when the project closes all subscriptions are removed.
 * GetDataContents binds the time-line models into one table that is shared by a grid view and a
 * time-line view.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using Common.Resources;
using Data;
using Data.Models;
using Data.Store;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Microsoft.Practices.Prism;
using WPFComponents.DataBinding.Models;
using Data.Memory;

namespace WPFComponents.ProjectTree
{
    internal class ProjectTimeLine : ProjectNode
    {

        /// <summary>
        /// The project's model store, fixed when the node is created. UnregisterAllCollection walks
        /// its collections.
        /// </summary>
        private readonly ModelStore _modelStore;
        /// <summary>
        /// Compared with the project Guid on load and close events to pick out this node's own
        /// project.
        /// </summary>
        private Guid _projectGuid;
        /// <summary>
        /// A new Guid for each instance, returned by the Guid override so this node's identity
        /// differs from the project's.
        /// </summary>
        private Guid _id;
        /// <summary>
        /// Running count shown in the caption. It is set by a full scan on load and then changed by
        /// event deltas. For example, a load that finds 10 items followed by an add of 2 and a
        /// remove of 1 leaves 11.
        /// </summary>
        private int _count;

        public ProjectTimeLine(ProjectState projectState)
            : base(ProjectNodeType.TimeLine, ResourceService.GetString("WpfTreeViewTimeLine"))
        {
            _id = Guid.NewGuid();
            _modelStore = projectState.DataStore.Models;
            _modelStore.CollectionChanged += ModelStore_CollectionChanged;

            _projectGuid = projectState.Guid;
            Logic.Services.Project.ProjectService.ProjectLoaded += ProjectService_ProjectLoaded;
            Logic.Services.Project.ProjectService.ProjectClosed += ProjectService_ProjectClosed;
            Text = FormatTitle(0);
        }

        void ModelStore_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Reset first removes every subscription, including the store's own, and then
                // attaches them again. Doing it in this order keeps a collection that was already
                // subscribed from getting the handler twice.
                case NotifyCollectionChangedAction.Reset:

                    UnregisterAllCollection();
                    _modelStore.CollectionChanged += ModelStore_CollectionChanged;
                    foreach (var collection in _modelStore.ModelCollections)
                    {
                        if (ModelInTimeLine(collection))
                        {
                            collection.CollectionChanged += ModelCollection_CollectionChanged;
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Add:
                    foreach (IModelCollection modelCollection in e.NewItems)
                    {
                        if (ModelInTimeLine(modelCollection))
                        {
                            modelCollection.CollectionChanged += ModelCollection_CollectionChanged;
                        }
                    }
                    break;
                // Only collections on the type list are unsubscribed, matching how they were
                // subscribed on Add.
                case NotifyCollectionChangedAction.Remove:
                    foreach (IModelCollection modelCollection in e.OldItems)
                    {
                        if (ModelInTimeLine(modelCollection))
                        {
                            modelCollection.CollectionChanged -= ModelCollection_CollectionChanged;
                        }
                    }
                    break;
            }
        }

        private void ProjectService_ProjectClosed(object sender, ProjectEventArgs e)
        {
            if (e.ProjectState.Guid == _projectGuid)
            {
                Logic.Services.Project.ProjectService.ProjectLoaded -= ProjectService_ProjectLoaded;
                Logic.Services.Project.ProjectService.ProjectClosed -= ProjectService_ProjectClosed;
                UnregisterAllCollection();
            }
        }

        /// <summary>
        /// The handler is removed from every collection whether or not its type is on the list,
        /// since removing a handler that was never attached has no effect.
        /// </summary>
        private void UnregisterAllCollection()
        {
            foreach (var collection in _modelStore.ModelCollections)
            {
                collection.CollectionChanged -= ModelCollection_CollectionChanged;
            }
            _modelStore.CollectionChanged -= ModelStore_CollectionChanged;
        }

        /// <summary>
        /// For example, a count of 5 gives the localized time-line title followed by " (5)".
        /// </summary>
        public static string FormatTitle(int count)
        {
            return string.Format("{0} ({1})", ResourceService.GetString("WpfTreeViewTimeLine"), count.ToString());
        }

        /// <summary>
        /// Each Add or Remove event changes the count by the number of items it carries, and the
        /// caption is rewritten after every event.
        /// </summary>
        private void ModelCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    _count += e.NewItems.Count;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    _count -= e.OldItems.Count;
                    break;
                case NotifyCollectionChangedAction.Reset:
                    GetDataContents(DisplayMethod.None).FirstOrDefault();
                    break;
            }
            Text = FormatTitle(_count);
        }

        /// <summary>
        /// This handler detaches itself after the first matching load, so the full scan runs once.
        /// The close handler stays attached.
        /// </summary>
        private void ProjectService_ProjectLoaded(object sender, ProjectEventArgs e)
        {
            if (e.ProjectState.Guid == _projectGuid)
            {
                Logic.Services.Project.ProjectService.ProjectLoaded -= ProjectService_ProjectLoaded;
                List<Model> timelineModels = GetTimelineModels();
                _count = timelineModels.Count;
                Text = FormatTitle(_count);
                OnNameChange();
            }
        }

        public override Guid Guid
        {
            get { return _id; }
        }

        /// <summary>
        /// The node can be opened only while the running count is positive.
        /// </summary>
        internal override bool CanOpen
        {
            get { return _count > 0; }
        }

        /// <summary>
        /// The check uses the type's short Name, so any model type with a name on this list counts,
        /// whatever its namespace.
        /// </summary>
        private bool ModelInTimeLine(IModelCollection collection)
        {
            switch (collection.ModelType.Name)
            {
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
                default:
                    return false;
            }
        }

        /// <summary>
        /// Every collection in the store is scanned, not only those on the type list. Collections
        /// of TimeLineModel add the models whose IsTimeModel is set, collections of
        /// ISupportTimeLine add each model's TimeLineItems, and other collections add nothing. The
        /// TimeLineModel check is made first.
        /// </summary>
        private List<Model> GetTimelineModels()
        {
            List<Model> timelineModels = new List<Model>();
            foreach (IModelCollection modelCollection in _modelStore.ModelCollections)
            {
                if (modelCollection is IEnumerable<TimeLineModel>)
                {
                    timelineModels.AddRange(((IEnumerable<TimeLineModel>)modelCollection).Where(timeLine => timeLine.IsTimeModel));
                }
                else if (modelCollection is IEnumerable<ISupportTimeLine>)
                {
                    var supportTimeline = modelCollection as IEnumerable<ISupportTimeLine>;
                    foreach (ISupportTimeLine model in supportTimeline)
                    {
                        timelineModels.AddRange(model.TimeLineItems);
                    }
                }
            }
            return timelineModels;
        }

        /// <summary>
        /// As an iterator, this does no work until enumerated. With DisplayMethod.None the models
        /// are gathered and bound once, and both contents hand back that same table from their
        /// factories. HighlightsFirst and other display methods yield no content.
        /// </summary>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {

            if (displayMethod == DisplayMethod.None)
            {
                List<Model> timelineModels = GetTimelineModels();
                var tableData = ModelBinder.BindTimelineTable(timelineModels, _projectGuid);
                // The "WPFTable" and "TimeLine" contents share the same table instance.
                yield return new Logic.DataContent.LazyLoadDataContent<WPFComponents.WPFGrid.ITableData>(
                    "WPFTable", () => tableData);
                yield return new Logic.DataContent.LazyLoadDataContent<WPFComponents.WPFGrid.ITableData>(
                    "TimeLine", () => tableData);
            }
            else if (displayMethod == DisplayMethod.HighlightsFirst)
            {
                var highLightPreparation = MemoryRange.PrepareForHighlights;
            }

        }
    }
}
