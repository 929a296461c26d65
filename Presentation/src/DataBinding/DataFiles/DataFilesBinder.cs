/*
 * Turns file-system nodes into UI data: a flat, indexed list of DataFileItem records, a table
 * description for such a list, and a folder tree. GetTableData picks a layout by the first item's
 * tags. It tries a tag-specific layout, then a shared one, and finally builds columns from the
 * tags. The folder tree grows recursively along each node's slash-separated folder path, reusing
 * existing folder entries. The project Guid on table data comes from climbing the parent chain of
 * the first item's node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interfaces.Services;
using Logic.Services.Media;

using Zalvetor.Common.Services.Infrastructure;

using Infrastructure.Interfaces;
using Interfaces.Media;

using WPFComponents.Data;
using WPFComponents.ModelPresenter;
using WPFComponents.Tables;
using Presentation.Services.Layout;
using WPFComponents.WPFGrid;
using WPFComponents.WPFTreeView;
using Node = Data.Files.Node;

namespace Presentation.DataBinding.DataFiles
{
    /// <summary>
    ///     Converts data file items to data for the UI presentation.
    /// </summary>
    internal class DataFilesBinder
    {
        /// <summary>
        /// Each node is converted by the media service, and items get consecutive Index values in
        /// input order starting at 0; null input gives an empty list.
        /// </summary>
        public static IList<DataFileItem> BindDataFilesItems(IEnumerable<Node> nodes)
        {
            var fileItems = new List<DataFileItem>();

            if (nodes != null)
            {
                var mediaService = ServiceManager.Get<IMediaService>();
                int i = 0;
                foreach (DataFileItem dataFileItem in nodes.Select(mediaService.GetDataItem).Select(dataFileItem => dataFileItem as DataFileItem))
                {
                    dataFileItem.Index = i++;
                    fileItems.Add(dataFileItem);
                }
            }

            return fileItems;
        }

        public static ITableData GetTableData(IList<DataFileItem> items)
        {
            // The layout, the tags and the project Guid for every item in the list are all taken
            // from the first item alone.
            var firstItem = items.FirstOrDefault();

            var tags = firstItem.Node.Tags;

            Guid projectId = GetProjectGuidFromNodeParents(firstItem.Node);

            // The layout name is built from the first tag, with ".Carved" added for carved nodes;
            // e.g. tag "Image" on a carved node gives "DataFileItem.Image.Carved".
            string tag = tags.First();
            if(firstItem.Node.IsCarved)
            {
                tag += ".Carved";
            }

            string modelName = "DataFileItem." + tag;

            TableLayout modelLayout = LayoutService.GetModelLayoutByName(modelName);

            //if layout for the model type does not exist, use default layout
            if (modelLayout==null)
            {
                modelName = "DataFileItem";
                modelLayout = LayoutService.GetModelLayoutByName(modelName);
                if (modelLayout == null)
                {
                    // When neither the specific nor the shared "DataFileItem" layout is
                    // registered, a new layout under the shared name is filled with columns
                    // derived from the tags.
                    modelLayout = new TableLayout(modelName);
                    modelLayout.Columns.AddRange(CreateColumnsByTags(tags));
                }
            }

            // Opening a row wraps the item in a DataFileItemDocumentWrapper; the tags and project
            // Guid travel with the table data.
            return new TableData<DataFileItem>(modelLayout, items, d => new DataFileItemDocumentWrapper(d).Open(), tags) { ProjectGuid = projectId };
        }

        /// <summary>
        /// Returns columns in this list order: default data-file columns, a thumbnail for image
        /// tags, then name, path and size. Metadata follows for image or video tags, then created,
        /// modified, accessed and bookmark note. Null tags leave out the thumbnail and metadata
        /// columns.
        /// </summary>
        private static IEnumerable<ColumnDescriptor> CreateColumnsByTags(Data.Tags.TagCollection tags)
        {
            var ret = new List<ColumnDescriptor>();

            //add default tags
            ret.AddRange(ColumnDescriptor.GetDataFilesDefaultColumns());

            if (tags != null && tags.Contains("Image"))
            {
                //add thumbnail column
                ret.Add(new ColumnDescriptor("Image", "GlobalImage", "Thumbnail", "ImageColumn.Template", false, 100));                
            }

            // Add extra columns
            //name
            ret.Add(new ColumnDescriptor("Name", "GlobalName", "Fields[Name]", "DataFileItemColumn.Template", true, 150) { IsField = true, IsFilterable = true });
            //path
            ret.Add(new ColumnDescriptor("Path", "GlobalPath", "Fields[Path]", "DataFileItemColumn.Template", true, 250) { IsField = true, IsFilterable = true});
            //Size
            ret.Add(new ColumnDescriptor("Size", "PresentationDataBindingDataFilesSize", "Fields[Size]", "DataFileItemColumn.Template", true, 60) { IsField = true, IsFilterable = true });

            //Add MetaData only to images and videos
            if (tags != null && (tags.Contains("Image") || tags.Contains("Video")))
            {//metadata
                ret.Add(new ColumnDescriptor("MetaData", "PresentationDataBindingDataFilesMetaData", "Fields[MetaData].Value", "MetadataColumn.Template", false, 250) { IsField = true, IsFilterable = true});
            }

            //created
            ret.Add(new ColumnDescriptor("Created", "GlobalCreated", "Fields[Created]", "DataFileItemColumn.Template", true, 130) { IsField = true, IsFilterable = true});
            //modified
            ret.Add(new ColumnDescriptor("Modified", "GlobalModified", "Fields[Modified]", "DataFileItemColumn.Template", true, 130) { IsField = true, IsFilterable = true});
            //accessed
            ret.Add(new ColumnDescriptor("Accessed", "GlobalAccessed", "Fields[Accessed]", "DataFileItemColumn.Template", true, 130) { IsField = true, IsFilterable = true});
            //Bookmark
            ret.Add(new ColumnDescriptor("BookmarkNote", "EntityBookmarkBookmarkNote", "BookmarkTooltipText", String.Empty, true, 150) { IsFilterable = true });

            return ret;
        }

        /// <summary>
        /// Every node is indexed by Id, so a duplicate Id makes Dictionary.Add throw. Each node is
        /// placed by its folder split on "/" with empty segments dropped, e.g. "/a//b/" becomes a,
        /// b.
        /// </summary>
        public static ITreeviewData GetFoldersNodes(IEnumerable<Node> nodes, Action<object> mouseDoubleClick)
        {
            var root = new CollapsedTreeViewNodeVM(".");
            var nodesDictionary = new Dictionary<Guid, Node>();

            foreach (Node node in nodes)
            {
                nodesDictionary.Add(node.Id, node);
                var folders = new Queue<string>(node.Folder.Split(new[] { "/" }, StringSplitOptions.RemoveEmptyEntries));
                AddNewNode(root, folders, node);
            }

            return new TreeviewData<Node>(root, nodesDictionary, mouseDoubleClick);
        }

        /// <summary>
        /// Consumes one folder name per call: it descends into the first child whose Text equals it
        /// exactly, or creates that child. Once the queue is empty, the node is stored in the
        /// current folder's Data, so a node with no segments lands in the "." root.
        /// </summary>
        private static void AddNewNode(CollapsedTreeViewNodeVM currentRoot, Queue<string> folders, Node node)
        {
            if (folders.Count == 0)
            {
                currentRoot.Data.Add(node);
                return;
            }

            var text = folders.Dequeue();

            foreach (CollapsedTreeViewNodeVM newRoot in currentRoot.Nodes)
            {
                //Continue with this folder
                if(newRoot.Text == text)
                {
                    AddNewNode(newRoot, folders, node);
                    return;
                }
            }

            var vm = new CollapsedTreeViewNodeVM(text);
            currentRoot.Nodes.Add(vm);
            AddNewNode(vm, folders, node);
        }

        /// <summary>
        /// Climbs Parent links to the nearest node that has a FileSystem and returns its project's
        /// Guid; returns Guid.Empty when no node in the chain has one.
        /// </summary>
        public static Guid GetProjectGuidFromNodeParents(Node node)
        {
            if (node.FileSystem != null)
            {
                return node.FileSystem.DataStore.ProjectState.Guid;                
            }
            if (node.Parent != null)
            {
                return GetProjectGuidFromNodeParents(node.Parent);
            }
            return Guid.Empty;
        }
    }
}
