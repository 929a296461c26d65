/*
 * Turns file nodes into grid and tree-view data. BindDataFilesItems builds numbered DataFileItem
 * rows from nodes through the media service's codecs. GetTableData pairs those rows with a layout
 * from GetTableLayout, which tries named layouts from LayoutService before building columns from
 * the first item's tags. GetFoldersNodes builds a folder tree on its own by splitting each node's
 * folder path and descending through AddNewNode. GetProjectGuidFromNodeParents finds a node's
 * project by walking up its parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zalvetor.Common.Services.Infrastructure;
using Common.Resources;
using Data.Files;
using Data.Tags;
using Interfaces.Services;
using Logic.Services.Media;
using WPFComponents.ModelPresenter;
using WPFComponents.Services.Document;
using WPFComponents.Services.Layout;
using WPFComponents.Services.Tag;
using WPFComponents.WPFGrid;
using WPFComponents.WPFTreeView;

namespace WPFComponents.DataBinding.DataFiles
{
    internal class DataFilesBinder
    {
        /// <summary>
        /// Returns an empty list when nodes is null. Indexes count only the items the codec lookup
        /// produced, so for three nodes where the second yields null the rows get Index 1 and 2.
        /// </summary>
        public static IList<DataFileItem> BindDataFilesItems(IList<Node> nodes)
        {
            IList<DataFileItem> items = new List<DataFileItem>();
            if (nodes != null)
            {
                var mediaService = ServiceManager.Get<IMediaService>();

                int itemIndex = 1;
                for (int i = 0; i < nodes.Count; i++)
                {
                    var item = DataFileItem.GetFromCodec(nodes[i], mediaService.GetCodec(nodes[i]));
                    if (item != null)
                    {
                        item.Index = itemIndex++;
                        items.Add(item);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Layouts are looked up in this order: a media-specific layout, then the generic
        /// DataFileItem layout, then one built from the first item's tags. For mediaType "Image"
        /// with isCarved true, the first name tried is DataFileItem.Image.Carved. A null mediaType
        /// skips straight to the generic name and ignores isCarved.
        /// </summary>
        public static TableLayout GetTableLayout(IList<DataFileItem> items, string mediaType, bool isCarved)
        {
            TableLayout tlayout = null;
            if (mediaType != null)
            {
                if (isCarved)
                {
                    mediaType += ".Carved";
                }
                string layout = "DataFileItem." + mediaType;
                tlayout = LayoutService.GetModelLayoutByName(layout);
            }
            if (tlayout == null)
            {
                const string layout = "DataFileItem";
                if ((tlayout = LayoutService.GetModelLayoutByName(layout)) == null)
                {
                    // This branch is reached only when neither named layout exists. Items must
                    // hold at least one element here, since the first item's node supplies the
                    // tags.
                    DataFileItem item = items.FirstOrDefault();
                    TagCollection tags = item.Node.Tags;
                    tlayout = new TableLayout(layout, null);
                    tlayout.Columns.AddRange(CreateColumnsByTags(tags));
                }
            }
            return tlayout;
        }

        /// <summary>
        /// The tags passed to TableData and any fallback layout both come from the first item, so
        /// items is expected to be non-empty. Double-clicking a row opens that item through
        /// DataFileItemDocumentWrapper.
        /// </summary>
        public static ITableData GetTableData(Guid projectId, IList<DataFileItem> items, string mediaType, bool isCarved)
        {
            DataFileItem item = items.FirstOrDefault();
            TagCollection tags = item.Node.Tags;
            TableLayout tlayout = GetTableLayout(items, mediaType, isCarved);
            return new TableData<DataFileItem>(tlayout, items, (d) => {new DataFileItemDocumentWrapper(d).Open();}, tags) { ProjectGuid = projectId };
        }

        /// <summary>
        /// Column order is fixed: the default data-file columns, a thumbnail when tagged Image,
        /// then Name, Path and Size, a metadata column when tagged Image or Video, the three
        /// timestamps, and the bookmark note. Null tags yield only the untagged columns.
        /// </summary>
        private static IEnumerable<ColumnDescriptor> CreateColumnsByTags(TagCollection tags)
        {
            List<ColumnDescriptor> columns = new List<ColumnDescriptor>();
            columns.AddRange(ColumnDescriptor.GetDataFilesDefaultColumns());
            if(tags != null && tags.Contains("Image"))
                columns.Add(new ColumnDescriptor("Image", "GlobalImage", "Thumbnail", "ImageColumn.Template", canSort: false, width: 100));

            columns.Add(new ColumnDescriptor("Name", "GlobalName", "Fields[Name]", "DataFileItemColumn.Template", width: 150) { IsField = true, IsFilterable = true});
            columns.Add(new ColumnDescriptor("Path", "GlobalPath", "Fields[Path]", "DataFileItemColumn.Template", width: 250) { IsField = true, IsFilterable = true});
            columns.Add(new ColumnDescriptor("Size", "PresentationDataBindingDataFilesSize", "Fields[Size]", "DataFileItemColumn.Template", width: 60) { IsField = true, IsFilterable = true});

            if (tags != null)
            {
                if (tags.Contains("Image") 
                    || tags.Contains("Video"))
                       columns.Add(new ColumnDescriptor("MetaData", "PresentationDataBindingDataFilesMetaData", "Fields[MetaData].Value", "MetadataColumn.Template", false, 250) { IsField = true, IsFilterable = true});
            }

            columns.Add(new ColumnDescriptor("Created", "GlobalCreated", "Fields[Created]", "DataFileItemColumn.Template", width: 130) { IsField = true, IsFilterable = true});

            columns.Add(new ColumnDescriptor("Modified", "GlobalModified", "Fields[Modified]", "DataFileItemColumn.Template", width: 130) { IsField = true, IsFilterable = true});

            columns.Add(new ColumnDescriptor("Accessed", "GlobalAccessed", "Fields[Accessed]", "DataFileItemColumn.Template", width: 130) { IsField = true, IsFilterable = true});

            // Unlike the field columns above, this binds a plain property with no cell template
            // and is not marked as a field.
            columns.Add(new ColumnDescriptor("BookmarkNote", "EntityBookmarkBookmarkNote", "BookmarkTooltipText", string.Empty, width: 150) {IsFilterable = true});

            return columns;
        }

        /// <summary>
        /// Node ids key the dictionary handed to TreeviewData, so a duplicate id makes
        /// Dictionary.Add throw.
        /// </summary>
        public static ITreeviewData GetFoldersNodes(IEnumerable<Node> nodes, Action<object> mouseDoubleClick)
        {
            CollapsedTreeViewNodeVM root = new CollapsedTreeViewNodeVM(".");

            var nodesDictionary = new Dictionary<Guid, Node>();
            foreach (Node node in nodes.ToList())
            {
                nodesDictionary.Add(node.Id, node);
                // Empty segments are dropped, so "/a//b/" gives the queue a, b. An empty folder
                // leaves the queue empty, and the node lands in the root's data.
                var folders = new Queue<string>(node.Folder.Split(new []{ "/" }, StringSplitOptions.RemoveEmptyEntries));
                AddNewNode(root, folders, node);
            }
            return new TreeviewData<Node>(root, nodesDictionary, mouseDoubleClick);
        }

        /// <summary>
        /// Consumes one folder name per level. It reuses the first child whose text matches exactly
        /// (case-sensitive) or creates a new child, then recurses. When the queue is empty, the
        /// node is stored in the current folder's data.
        /// </summary>
        private static void AddNewNode(CollapsedTreeViewNodeVM currentRoot, Queue<string> folders, Node node)
        {
            if (folders.Count == 0)
            {
                currentRoot.Data.Add(node);
                return;
            }

            string newFolder = folders.Dequeue();

            foreach (CollapsedTreeViewNodeVM n in currentRoot.Nodes)
            {
                if (n.Text == newFolder)
                {
                    AddNewNode(n, folders, node);
                    return;
                }
            }
            CollapsedTreeViewNodeVM nextRoot = new CollapsedTreeViewNodeVM(newFolder);
            currentRoot.Nodes.Add(nextRoot);

            AddNewNode(nextRoot, folders, node);
        }

        /// <summary>
        /// Walks up the parent chain until a node has a file system and returns that data store's
        /// project guid. Returns Guid.Empty when no ancestor has one.
        /// </summary>
        public static Guid GetProjectGuidFromNodeParents(Node node)
        {
            if (node.FileSystem != null)
            {
                return node.FileSystem.DataStore.ProjectState.Guid;
            }

            return (node.Parent != null) ? GetProjectGuidFromNodeParents(node.Parent) : Guid.Empty;
        }
    }
}
