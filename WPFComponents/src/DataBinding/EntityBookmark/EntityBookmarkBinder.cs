/*
 * Prepares entity bookmarks for display in a grid. GetTableData numbers the bookmarks from 1
 * through BindEntityBookmarkIndexes and tags the table with a throwaway EntityBookmark node's tag
 * collection. It finds the owning project as the first project holding a bookmark with the first
 * item's BookmarkId. Double-clicking a row opens the bookmark through
 * EntityBookmarkDocumentWrapper.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Resources;
using Data;
using Logic.Services.Project;
using WPFComponents.WPFGrid;
using WPFComponents.Workspace;
using Data.Files;

namespace WPFComponents.DataBinding.EntityBookmark
{
    internal class EntityBookmarkBinder
    {
        public static ITableData GetTableData(IList<Data.EntityBookmark> items)
        {
            // Null or empty input yields no table data at all, so callers get null rather than an
            // empty table.
            if (items == null || items.Count() == 0)
                return null;

            // The node exists only to supply a tag collection containing EntityBookmark.
            Node node = new Node("EntityBookmark");
            node.Tags.Add("EntityBookmark");

            items = BindEntityBookmarkIndexes(items);

            var bookmarkId = items.FirstOrDefault().BookmarkId;
            // Only the first item's BookmarkId is checked. When no project holds it, the project
            // guid becomes Guid.Empty.
            var project = ProjectService.Projects.FirstOrDefault(p => p.EntityBookmarks.Where(b => b.BookmarkId == bookmarkId).Count() > 0);

            return new TableData<Data.EntityBookmark>(CreateColumns(), items, (d) => {
                new EntityBookmarkDocumentWrapper(d).Open();
            }, node.Tags)
            {
                ProjectGuid = project == null ? System.Guid.Empty : project.Guid
            };
        }

        private static IList<ColumnDescriptor> CreateColumns()
        {
            // The exclude column has its own header template, binds no property and cannot be
            // hidden.
            return new List<ColumnDescriptor>() {
                new ColumnDescriptor("GlobalExclude", string.Empty, string.Empty, "ExcludeColumn.Template", false, 40)
                { HeaderTemplate = "ExcludeHeader.Template", CanHide = false },
                    new ColumnDescriptor("ColumnDescriptorIndexColumnName", "ColumnDescriptorIndexColumnName", "Index", string.Empty, width:60),
                    new ColumnDescriptor("Type", "GlobalType", "EntityTypeName", string.Empty),
                    new ColumnDescriptor("Name", "GlobalName", "Name", string.Empty, width:150),
                    new ColumnDescriptor("Description", "GlobalDescription", "Description", string.Empty, width:250),
                    new ColumnDescriptor("CreationDate", "GlobalCreated", "CreationDate", string.Empty, width:130),
                    new ColumnDescriptor("LastModifiedDate", "GlobalModified", "LastModifiedDate", "EntityBookmarkLastModifiedDateColumn.Template", width:130)
            };
        }

        /// <summary>
        /// Sets Index on the bookmark objects themselves and returns them in a new list in input
        /// order; for example, three bookmarks get 1, 2 and 3. The caller's list is replaced, but
        /// its items are changed in place.
        /// </summary>
        public static List<Data.EntityBookmark> BindEntityBookmarkIndexes(IEnumerable<Data.EntityBookmark> bookmarks)
        {
            int itemIndex = 1;
            List<Data.EntityBookmark> updateBookmarks = new List<Data.EntityBookmark>();
            foreach (var bookmark in bookmarks)
            {
                bookmark.Index = itemIndex++;
                updateBookmarks.Add(bookmark);
            }
            return updateBookmarks;
        }
    }
}
