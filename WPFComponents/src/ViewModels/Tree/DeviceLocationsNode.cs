/*
 * Tree node that gathers the Coordinate, Location and Journey model collections of a ModelStore
 * into child nodes and shows them together in one map table. The constructor passes every model in
 * the store to OnAddItem, and AddNewItemType accepts only collections whose model type has one of
 * those three names. It also subscribes to ProjectLoadedEvent; until that event arrives for this
 * project, the title ends in "(...)" and Count returns 0. Count, GetDeletedCount and GetLocations
 * walk the child nodes the same way: each child's Data is read as a list, and the runtime type
 * name of its first item picks how it is handled, so journeys contribute their waypoints rather
 * than themselves.
 */
using Common.Resources;
using Data.Files;
using Data.Models.LocationModels;
using Data.Store;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Infrastructure.Interfaces.Tree;
using Logic.DataContent;
using Logic.Services.Reports;
using Microsoft.Practices.Prism.Events;
using Utils.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using WPFComponents.DataBinding.Models;

namespace WPFComponents.ViewModels.Tree
{
    public class DeviceLocationsNode : AnalyzedDataNode
    {
        /// <summary>
        /// Resolved once when the type is first used, and serves as both the final title and
        /// LocalizedName.
        /// </summary>
        public static readonly string LocalizedTitle = ResourceService.GetString("DeviceLocations");

        /// <summary>
        /// Stays false until ProjectLoadedEvent arrives for this node's project; while false, Count
        /// reports 0 and the title keeps its placeholder suffix.
        /// </summary>
        private bool _projectLoaded;

        public DeviceLocationsNode(ModelStore modelStore, BaseNode parent)
            : base(modelStore, parent, "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/DeviceLocations.png")
        {
            // Placeholder title, shown until OnProjectLoaded replaces it with the plain localized
            // title.
            Title = string.Format("{0} (...)", LocalizedTitle);

            NodeCategory = TreeNodeCategories.DeviceLocations;
            IsMainNode = false;
            LocalizedName = LocalizedTitle;

            SyncNewItems = true;
            IsExpanded = true;
            IsCountVisible = true;

            // OnProjectLoaded removes this subscription after the first matching event, so the
            // load handling runs once per node.
            EventAggregator.GetEvent<Infrastructure.Events.Project.ProjectLoadedEvent>().Subscribe(OnProjectLoaded);

            // Children are built at once from the current store contents; only the count waits for
            // the load event.
            BuildNodes();
        }

        public override bool CanBeOpened
        {
            get
            {
                return true;
            }
        }

        // We override this because the number of entities in a location 
        // can be much larger than the number of location entities
        public override int Count
        {
            get
            {
                // Example of the sum once loaded: a child holding two journeys with 3 and 5
                // waypoints, plus a child holding 4 locations, gives 3 + 5 + 4 = 12.
                if (!_projectLoaded)
                {
                    return 0;
                }

                int count = 0;
                for (int i = 0; i < Nodes.Count; i++)
                {
                    var g = (IList)Nodes[i].Data;
                    if (g.Count > 0)
                    {
                        // Only the first item's type name picks the branch, so every item in that
                        // child list is treated as the same type; empty lists add nothing.
                        switch (g[0].GetType().Name)
                        {
                            case "Journey":
                                for (int j = 0; j < g.Count; j++)
                                {
                                    var journey = (Journey)g[j];
                                    count += journey.WayPoints.Count;
                                }
                                break;
                            default:
                                count += g.Count;
                                break;
                        }

                    }
                }

                return count;
            }
        }

        private void OnProjectLoaded(ProjectEventArgs args)
        {
            // The event is raised for every project, so only the one whose Guid equals this node's
            // ProjectId is handled.
            if (args.ProjectState.Guid == ProjectId)
            {
                EventAggregator.GetEvent<Infrastructure.Events.Project.ProjectLoadedEvent>().Unsubscribe(OnProjectLoaded);
                _projectLoaded = true;
                Title = LocalizedTitle;
                RefreshIsEmpty();
                // Count is computed on each read, so a change notification is raised here so that
                // bindings pick up the real total.
                OnPropertyChanged("Count");
            }
        }

        private void BuildNodes()
        {
            var modelStore = (ModelStore)Data;
            // ToList takes a snapshot, so the loop indexes a fixed list while OnAddItem works on
            // the node.
            var models = modelStore.ToList();

            for (int i = 0; i < models.Count; i++)
            {
                OnAddItem(models[i]);
            }

            RefreshIsEmpty();
        }

        protected override void RefreshIsEmpty()
        {
            // Empty means no child nodes at all, whatever Count or the children's item totals say.
            IsEmpty = Nodes.Count == 0;
        }

        /// <summary>
        /// Counts entries marked DeletedState.Deleted using the same grouping as Count: waypoints
        /// for journey lists, and for other lists the items themselves, each cast to Model.
        /// </summary>
        public int GetDeletedCount()
        {
            int count = 0;

            for (int i = 0; i < Nodes.Count; i++)
            {
                var g = (IList)Nodes[i].Data;
                if (g.Count > 0)
                {
                    switch (g[0].GetType().Name)
                    {
                        case "Journey":
                            for (int index = 0; index < g.Count; index++)
                            {
                                var journey = (Journey)g[index];
                                var waypoints = journey.WayPoints;
                                for (int j = 0; j < waypoints.Count; j++)
                                {
                                    if (waypoints[j].Deleted == DeletedState.Deleted)
                                    {
                                        count++;
                                    }
                                }
                            }
                            break;
                        default:
                            for (int index = 0; index < g.Count; index++)
                            {
                                var model = (global::Data.Models.Model)g[index];
                                if (model.Deleted == DeletedState.Deleted)
                                {
                                    count++;
                                }
                            }
                            break;
                    }
                }
            }

            return count;
        }

        protected override void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.Nodes_CollectionChanged(sender, e);
            // Keeps IsEmpty in step whenever children are added or removed, after the base
            // handling has run.
            IsEmpty = Nodes.Count == 0;
        }

        protected override bool AddNewItemType(IModelCollection modelCollection)
        {
            // Matched by the model type's simple name, so a type named Coordinate, Location or
            // Journey in any namespace qualifies.
            switch (modelCollection.ModelType.Name)
            {
                case "Coordinate":
                case "Location":
                case "Journey":
                    return true;
            }

            return false;
        }

        private IList<Location> GetLocations()
        {
            var locations = new List<Location>();

            for (int i = 0; i < Nodes.Count; i++)
            {
                var g = (IList)Nodes[i].Data;
                if (g.Count > 0)
                {
                    switch (g[0].GetType().Name)
                    {
                        case "Journey":
                            for (int j = 0; j < g.Count; j++)
                            {
                                var journey = (Journey)g[j];
                                locations.AddRange(journey.WayPoints);
                            }
                            break;
                        case "Coordinate":
                            // Coordinates are wrapped in new Location objects tagged with the
                            // category "Gps fixs", so they can share the map table with real
                            // locations.
                            locations.AddRange(g.Cast<Coordinate>().Select(c => new Location(c) { Category = { Value = "Gps fixs" } }));
                            break;
                        default:
                            locations.AddRange(g.Cast<Location>());
                            break;
                    }
                }
            }

            return locations;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // Only the WPF control display method produces content; any other method yields an
            // empty sequence.
            if (displayMethod == DisplayMethod.WPFControl)
            {
                // Built when the enumeration first advances; the same list goes both to the
                // deferred table binder and to the content as its raw data.
                var locations = GetLocations();
				
                yield return new LazyLoadDataContent<WPFComponents.WPFGrid.ITableData>("Map", () => ModelBinder.BindLocationsTable(locations, "MapLocations", ProjectId), (IList)locations);
            }
        }
    }
}
