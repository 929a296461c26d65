/*
 * Builds the lazily loaded views for a list of file-system nodes, but only for the tree display
 * method; other methods yield nothing. It yields a table, then a folder tree if no node is carved,
 * then thumbnails for image media. Each view's factory binds the nodes only when it is run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Data.Files;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Logic.Services.Media;
using Presentation.Core;
using Presentation.DataBinding.DataFiles;
using Presentation.Services.Document;
using WPFComponents.WPFGrid;
using WPFComponents.WPFTreeView;

namespace Presentation.DataControllers
{
    internal static class DataFilesController
    {
        public static IEnumerable<IDataContent> GetDataContents(IList nodes, DisplayMethod displayMethod, String mediaType)
        {
            if (displayMethod == DisplayMethod.Tree)
            {
                /*data as table*/
                yield return new LazyLoadDataContent<ITableData>("WPFTable", () =>
                {
                    var nodeCollection = nodes as IEnumerable<Node>;
                    return DataFilesBinder.GetTableData(DataFilesBinder.BindDataFilesItems(nodeCollection));
                }, nodes);

                /*data as tree*/
                var collection = nodes as IEnumerable<Node>;
                // If nodes is not an IEnumerable<Node>, the cast gives null and no tree view is
                // produced.
                if (collection != null && collection.Any())
                {
                    Action<Object> action = o =>
                    {
                        var node = o as TreeViewNodeDataFileItemVM;
                        var doc = new TreeViewNodeItemDocument(node, mediaType);
                        // The document opens under the first node's project Guid, which is
                        // reachable because the collection was checked to be non-empty.
                        DocumentService.Open(doc, collection.First().FileSystem.DataStore.ProjectState.Guid);
                    };
                    // A single carved node among them suppresses the whole tree view.
                    if (!collection.Any(n => n.IsCarved))
                        yield return new LazyLoadDataContent<ITreeviewData>("WPFTreeView", () => DataFilesBinder.GetFoldersNodes(collection, action), null);
                }

                // The string comparison is case-sensitive, so only the exact value "Image" adds
                // thumbnails.
                if (mediaType == "Image")
                    yield return new LazyLoadDataContent<IEnumerable<DataFileItem>>("Thumbnails", () => DataFilesBinder.BindDataFilesItems(nodes as IEnumerable<Node>), null);
            }
        }
    }
}
