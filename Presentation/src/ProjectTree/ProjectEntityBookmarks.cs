/*
 * Project-tree node that lists the project's entity bookmarks. It shares the project's bookmark
 * list and keeps its text as the localized label followed by the bookmark count. It rebuilds that
 * text on the UI thread after every change to the list. Opening the node yields one lazily built
 * table of the bookmarks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Common.Resources;
using Data;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Presentation.DataBinding.EntityBookmark;
using Presentation.Workspace;
using Utils.Collections;
using WPFComponents.WPFGrid;

namespace Presentation.ProjectTree
{
    internal class ProjectEntityBookmarks : ProjectNode
    {
        private readonly ObservableList<EntityBookmark> _entityBookmarks;
        private ProjectState _project;
        private Guid _id;
        /// <summary>
        /// Identity is a fresh Guid for each instance, so two nodes built for the same project have
        /// different Guids.
        /// </summary>
        public ProjectEntityBookmarks(ProjectState project)
            : base(ProjectNodeType.EntityBookmark, string.Format("{0} ({1})", ResourceService.GetString("WPFComponentsReportsReportWindowEntityBookmarks"), project.EntityBookmarks.Count))
        {
            _id = Guid.NewGuid();
            _project = project;
            _entityBookmarks = project.EntityBookmarks;
            _entityBookmarks.CollectionChanged += EntityBookmarksOnCollectionChanged;
        }



        internal override bool CanOpen
        {
            get { return _entityBookmarks.Count > 0; }
        }

        private void EntityBookmarksOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            if (WorkspaceManager.InvokeRequired)
            {
                // Changes raised on another thread are posted asynchronously to the UI thread and
                // handled there by this same method.
                WorkspaceManager.SafeThreadAsyncCall<object, NotifyCollectionChangedEventArgs>(
                    EntityBookmarksOnCollectionChanged, sender, notifyCollectionChangedEventArgs);
                return;
            }

            if (_project != null && _project.EntityBookmarks != null)
            {
                // For example, three bookmarks give the text "label (3)", where label is the
                // localized resource string.
                Text = string.Format("{0} ({1})", ResourceService.GetString("WPFComponentsReportsReportWindowEntityBookmarks"), _project.EntityBookmarks.Count);
            }
        }

        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // The table data is built only when the lambda is invoked, and it reads the list's
            // contents at that moment.
            yield return new LazyLoadDataContent<ITableData>("WPFTable", () => EntityBookmarkBinder.GetTableData(_entityBookmarks));
        }

        public override Guid Guid
        {
            get { return _id; }
        }
    }
}
