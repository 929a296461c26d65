/*
 * Tree node over a list of EntityBookmark items that drops bookmarks whose entity is removed from
 * the project's data store. The constructor hooks CollectionChanged on every model collection in
 * the store and on the store's own collection list, so ModelStoreCollectionChanged can attach or
 * detach the per-collection handler as collections are added or removed. When a model is removed,
 * bookmarks pointing at its Id are deleted and SetExcluded(Id, false) is called on the report
 * service's favorites manager. UnregisterModelCollections releases the hooks, and ProjectClosing
 * calls it when the matching project starts to close.
 */
using Data;
using Data.Store;
using Infrastructure;
using Infrastructure.Events.Project;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Logic.Services.Project;
using CommonServiceLocator;
using Utils.Collections;
using Zalvetor.Common.Services.Infrastructure;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using WPFComponents.DataBinding.EntityBookmark;
using Common.Resources;
using Logic.Services.Reports;
using WPFComponents.WPFGrid;
using Services.Logger;

namespace WPFComponents.ViewModels.Tree
{
    public class EntityBookmarksNode : CollectionNode
    {
        /// <summary>
        /// Looked up once in the constructor; its DataStore raises every event this node handles.
        /// </summary>
        private readonly ProjectState _project;
        /// <summary>
        /// Favorites manager taken from ReportService; it is updated for each removed model Id.
        /// </summary>
        private ExclusionManager _bookmarkExclusionManager;

        public EntityBookmarksNode(Guid projectId, IList collection, BaseNode parent)
            : base(projectId, collection, parent, ResourceService.GetString("WPFComponentsReportsReportWindowEntityBookmarks"), "pack://application:,,,/WPFComponents;component/Resources/Images/Tree/Star.png")
        {
            NodeCategory = TreeNodeCategories.EntityBookmarks;

            // Must be resolved before the loops below, which dereference its DataStore.
            _project = ProjectService.GetProject(projectId);
            
            foreach (var modelCollection in _project.DataStore.Models)
            {
                modelCollection.CollectionChanged += ModelCollectionCollectionChanged;
            }
            _project.DataStore.Models.CollectionChanged += ModelStoreCollectionChanged;

            ProjectService.ProjectClosing += ProjectClosing;
            _bookmarkExclusionManager = ServiceManager.Get<ReportService>().EntityFavoritesManager;
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // The table is built only when the lazy content loads; Collection is cast with as, so
            // a list of another type reaches the binder as null.
            yield return new LazyLoadDataContent<ITableData>("WPFTable", () => EntityBookmarkBinder.GetTableData(Collection as IList<EntityBookmark>));
        }

        private void ModelStoreCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IModelCollection modelCollection in e.NewItems)
                    {
                        modelCollection.CollectionChanged += ModelCollectionCollectionChanged;
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (IModelCollection modelCollection in e.OldItems)
                    {
                        modelCollection.CollectionChanged -= ModelCollectionCollectionChanged;
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    UnregisterModelCollections();
                    // A reset carries no item lists, so the per-collection handler is reattached
                    // to whatever collections the store holds after it.
                    foreach (var modelCollection in _project.DataStore.Models)
                    {
                        modelCollection.CollectionChanged += ModelCollectionCollectionChanged;
                    }

                    break;
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Replace:
                    break;
            }
        }

        public void UnregisterModelCollections()
        {
            // Exceptions while detaching are logged and swallowed, so callers such as
            // ProjectClosing continue.
            try
            {
                foreach (var modelCollection in _project.DataStore.Models)
                {
                    modelCollection.CollectionChanged -= ModelCollectionCollectionChanged;
                }

                _project.DataStore.Models.CollectionChanged -= ModelStoreCollectionChanged;
            }
            catch (Exception ex)
            {
                ServiceLog.Error(ex);
            }
        }

        private void ModelCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            var collection = sender as IModelCollection;
            // Senders that are not IModelCollection are ignored.
            if (collection == null)
            {
                return;
            }

            // Only removals matter; added or replaced models leave bookmarks untouched.
            if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (global::Services.IIdentifiable removedModel in args.OldItems)
                {
                    // Example: removing a model with Id X deletes every bookmark whose Entity.Id
                    // is X, then calls SetExcluded(X, false).
                    Guid itemId = removedModel.Id;

                    (Collection as ObservableList<EntityBookmark>).RemoveWhere(i => i.Entity.Id == itemId);
                    _bookmarkExclusionManager.SetExcluded(itemId, false);
                }
            }
        }

        private void ProjectClosing(object sender, ProjectEventArgs e)
        {
            // ProjectClosing is raised for every project, so only the close of this node's project
            // detaches; the handler unsubscribes itself first.
            if (_project != null 
                && _project.Guid == e.ProjectState.Guid)
            {
                ProjectService.ProjectClosing -= ProjectClosing;
                UnregisterModelCollections();
            }
        }
    }
}
