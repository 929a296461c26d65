/*
 * Tree node that shows the project's entity bookmarks, with their count in the caption. It listens
 * to the bookmark list's CollectionChanged event and rewrites the caption on the UI thread. It
 * offers one table view built from the bookmarks.
 */
using Data;
using Logic.DataContent;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using Utils.Collections;
using WPFComponents.DataBinding.EntityBookmark;
using WPFComponents.Workspace;

namespace WPFComponents.ProjectTree
{
    internal class ProjectEntityBookmarks : ProjectNode
    {
        private readonly ObservableList<EntityBookmark> _entityBookmarks;
        private ProjectState _project;
        private Guid _id;
        public ProjectEntityBookmarks(ProjectState project)
            : base(ProjectNodeType.EntityBookmark, String.Format("{0} ({1})", Common.Resources.ResourceService.GetString("WPFComponentsReportsReportWindowEntityBookmarks"), project.EntityBookmarks.Count))
        {
            // The Guid is generated for each node instance, so it is not tied to the project and
            // differs each time the node is created.
            _id = Guid.NewGuid();
            _project = project;
            _entityBookmarks = project.EntityBookmarks;
            _entityBookmarks.CollectionChanged += EntityBookmarksOnCollectionChanged;
        }

        internal override bool CanOpen
        {
            get
            {
                return _entityBookmarks.Count > 0;
            }
        }

        private void EntityBookmarksOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if(WorkspaceManager.InvokeRequired)
            {
                // When the event arrives off the UI thread, the handler posts itself again
                // asynchronously with the same arguments and returns. The repeated call then runs
                // on the UI thread and updates Text there.
                WorkspaceManager.SafeThreadAsyncCall<object, NotifyCollectionChangedEventArgs>(EntityBookmarksOnCollectionChanged, sender, notifyCollectionChangedEventArgs);
                return;
            }
            //this null check is in case the porject state is still being loaded
            if (_project != null && _project.EntityBookmarks != null)
                Text = String.Format("{0} ({1})", Common.Resources.ResourceService.GetString("WPFComponentsReportsReportWindowEntityBookmarks"), _project.EntityBookmarks.Count);
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // The table is produced by the lambda, which reads _entityBookmarks whenever it is
            // invoked, not when this content object is created.
            yield return new LazyLoadDataContent<WPFComponents.WPFGrid.ITableData>("WPFTable", ()=> EntityBookmarkBinder.GetTableData(_entityBookmarks), null);
        }

        public override Guid Guid
        {
            get { return _id; }
        }
    }
}
