/*
 * Shows one project's timeline as a tree node whose title carries the number of timestamped
 * records in that project. The constructor hooks the project's model store and the static project
 * load and close events. The first load of a matching project counts the records with a full scan.
 * After that, changes inside any timeline-relevant collection trigger the same scan again, and
 * closing the project detaches the handlers. The table view is built from that same scan, so the
 * title count and the table rows come from one rule.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Common.Resources;
using Data;
using Data.Models;
using Data.Models.LocationModels;
using Data.Store;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Logic.Services.Project;
using Presentation.DataBinding.Models;
using WPFComponents.WPFGrid;

namespace Presentation.ProjectTree
{
    /// <summary>
    /// Tree node for the timeline; its Text is rewritten whenever the count is recomputed.
    /// </summary>
    internal class ProjectTimeLine : ProjectNode
    {
        /// <summary>
        /// Model store of the project this node belongs to; every scan and subscription goes
        /// through it.
        /// </summary>
        private readonly ModelStore _modelStore;
        /// <summary>
        /// Identifies which project's load and close events apply to this node.
        /// </summary>
        private Guid _projectGuid;
        /// <summary>
        /// Node identity, created fresh for each instance and independent of the project Guid.
        /// </summary>
        private Guid _id;
        /// <summary>
        /// Last computed number of timeline records; it stays 0 until the project's first load.
        /// </summary>
        private int _count;

        /// <summary>
        /// Until the project is loaded the title shows a count of 0, for example "&lt;localized
        /// name&gt; (0)".
        /// </summary>
        public ProjectTimeLine(ProjectState projectState)
            : base(ProjectNodeType.TimeLine, ResourceService.GetString("WpfTreeViewTimeLine"))
        {
            _id = Guid.NewGuid();
            _modelStore = projectState.DataStore.Models;
            _modelStore.CollectionChanged += ModelStore_CollectionChanged;
            _projectGuid = projectState.Guid;

            ProjectService.ProjectLoaded += ProjectService_ProjectLoaded;
            ProjectService.ProjectClosed += ProjectService_ProjectClosed;
            Text = FormatTitle(0);
        }

        /// <summary>
        /// Keeps per-collection subscriptions in step with the store, so rescans only follow
        /// collections whose type passes ModelInTimeLine.
        /// </summary>
        private void ModelStore_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // NewItems holds the added collections; each is checked by its type name
                    // before a handler is attached.
                    foreach (IModelCollection model in e.NewItems)
                    {
                        if (ModelInTimeLine(model))
                        {
                            model.CollectionChanged += ModelCollection_CollectionChanged;
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IModelCollection model in e.OldItems)
                    {
                        if (ModelInTimeLine(model))
                        {
                            model.CollectionChanged -= ModelCollection_CollectionChanged;
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Handlers on all current collections are dropped before re-adding, so a
                    // collection seen before the reset does not end up with two handlers and
                    // rescan twice per change.
                    UnregisterAllCollection();

                    foreach (IModelCollection model in _modelStore.ModelCollections)
                    {
                        if (ModelInTimeLine(model))
                        {
                            model.CollectionChanged += ModelCollection_CollectionChanged;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// ProjectService events are static and reach every node, so the Guid check limits this to
        /// the node's own project.
        /// </summary>
        private void ProjectService_ProjectClosed(object sender, ProjectEventArgs e)
        {
            if (e.ProjectState.Guid == _projectGuid)
            {
                ProjectService.ProjectLoaded -= ProjectService_ProjectLoaded;
                ProjectService.ProjectClosed -= ProjectService_ProjectClosed;
                UnregisterAllCollection();
            }
        }

        /// <summary>
        /// Detaches from every collection in the store and from the store itself; removing a
        /// handler that is not attached does nothing for .NET events.
        /// </summary>
        private void UnregisterAllCollection()
        {
            foreach (IModelCollection model in _modelStore.ModelCollections)
            {
                model.CollectionChanged -= ModelCollection_CollectionChanged;
            }
            _modelStore.CollectionChanged -= ModelStore_CollectionChanged;
        }

        /// <summary>
        /// Static so the title can be built without an instance; a count of 12 gives "&lt;localized
        /// name&gt; (12)".
        /// </summary>
        public static string FormatTitle(int count)
        {
            return string.Format("{0} ({1})", ResourceService.GetString("WpfTreeViewTimeLine"), count);
        }

        /// <summary>
        /// Any change runs a full rescan rather than adjusting the count by the size of the change.
        /// Move and Replace keep the old count but still rewrite the title.
        /// </summary>
        private void ModelCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // The count is recomputed with the same scan the project load uses, so only
                    // timed records, messages and waypoints are counted.
                    _count = GetTimelineModels().Count;
                    break;

                case NotifyCollectionChangedAction.Remove:
                    // A removal also rescans, so a removed record that was not timed leaves the
                    // count unchanged.
                    _count = GetTimelineModels().Count;
                    break;

                case NotifyCollectionChangedAction.Reset:
                    _count = GetTimelineModels().Count;
                    break;
            }

            Text = FormatTitle(_count);
        }

        /// <summary>
        /// Titles and counts from other projects' loads are ignored through the Guid check.
        /// </summary>
        private void ProjectService_ProjectLoaded(object sender, ProjectEventArgs e)
        {
            if (e.ProjectState.Guid == _projectGuid)
            {
                // Only the first load of this project sets the count from a full scan here; after that
                // it is rescanned on collection changes.
                ProjectService.ProjectLoaded -= ProjectService_ProjectLoaded;
                List<Model> models = GetTimelineModels();
                _count = models.Count;
                Text = FormatTitle(_count);

                // Notifies listeners after Text has changed, so they see the new count.
                OnNameChange();
            }
        }

        public override Guid Guid
        {
            get { return _id; }
        }

        /// <summary>
        /// The node can be opened only after a scan has found at least one timed record.
        /// </summary>
        internal override bool CanOpen
        {
            get { return _count > 0; }
        }

        /// <summary>
        /// Matches on the type's simple Name, so any type with one of these names qualifies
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
        /// Flattens the store into one list of models whose IsTimeModel is true. For example, a
        /// Chat collection with two chats holding 3 and 4 messages, 5 of them timed, adds 5
        /// entries.
        /// </summary>
        private List<Model> GetTimelineModels()
        {
            List<Model> list = new List<Model>();
            foreach (IModelCollection modelCollection in _modelStore.ModelCollections)
            {
                switch (modelCollection.ModelType.Name)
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
                        // Cast<Model> throws InvalidCastException if an item of the collection is
                        // not a Model.
                        list.AddRange(modelCollection.Cast<Model>().Where(Model => Model.IsTimeModel));
                        break;
                    case "Chat":
                        {
                            // Chats are not counted themselves; only their timed messages are.
                            foreach (Chat item in modelCollection)
                            {
                                list.AddRange(item.Messages.Cast<Model>().Where(Model => Model.IsTimeModel));
                            }
                        }
                        break;
                    case "Journey":
                        {
                            foreach (Journey item in modelCollection)
                            {
                                // Journeys contribute their timed waypoints, not the journey
                                // objects.
                                list.AddRange(item.WayPoints.Cast<Model>().Where(Model => Model.IsTimeModel));
                            }
                        }
                        break;
                }
            }
            return list;
        }

        /// <summary>
        /// Iterator method, so the scan and binding run only when the result is enumerated, not
        /// when it is called.
        /// </summary>
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
			// Any display method other than Table yields no content.
			if (displayMethod == DisplayMethod.Table)
			{
				List<Model> models = GetTimelineModels();
				// Binding runs once; both contents below return this same table object instead of
				// building it twice.
				var tableData = ModelBinder.BindTimelineTable(models, _projectGuid);
				yield return new LazyLoadDataContent<ITableData>("WPFTable", () => tableData);
				yield return new LazyLoadDataContent<ITableData>("TimeLine", () => tableData);
			}
			else if (displayMethod == DisplayMethod.Highlight)
			{
				var isPrepared = Data.Memory.MemoryRange.PrepareForHighlights;
			}
		}
    }
}
