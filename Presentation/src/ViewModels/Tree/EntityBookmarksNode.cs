/*
 * Defines a tree node for entity bookmarks: it passes the bookmark list, a localized title and an
 * icon to the collection-node base and marks itself with the entity-bookmark category. It offers
 * one grid table as content, built from that list only when the factory is invoked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Presentation.Core;
using Presentation.DataBinding.EntityBookmark;
using Presentation.Workspace;
using WPFComponents.WPFGrid;
using Presentation.DataDisplay.EditableText;
using Presentation.Resources;

using Logic.Services.Project;
using Common.Resources;
using Logic.DataContent;

namespace Presentation.ViewModels.Tree
{
    public class EntityBookmarksNode : CollectionNode
    {
        public EntityBookmarksNode(Guid projectId, IList collection, BaseNode parent) :
            base(projectId, collection, parent, ResourceService.GetString("WPFComponentsReportsReportWindowEntityBookmarks"), "pack://application:,,,/Presentation;component/Resources/Images/Tree/HexBookmark.png")
        {
            NodeCategory = TreeNodeCategories.EntityBookmarks;
        }

        /// <inheritdoc />
        public override IEnumerable<IDataContent> GetDataContents(DisplayMethod displayMethod)
        {
            // The collection is cast with `as`, so a list that is not an `IList<EntityBookmark>`
            // reaches the binder as null; the lambda defers the table build to whoever invokes it.
            yield return new LazyLoadDataContent<ITableData>(
                "WPFTable", 
                () => EntityBookmarkBinder.GetTableData(Collection as IList<EntityBookmark>));
        }
    }
}
