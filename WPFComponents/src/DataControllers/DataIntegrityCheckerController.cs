/*
 * Several static controllers map a domain object and a requested DisplayMethod to a lazily
 * enumerated sequence of IDataContent. Each GetDataContents yields at most one item, and yields
 * nothing for any display method it does not handle. LazyLoadDataContent holds a factory that runs
 * only when the content is loaded, while GenericDataContent receives its value directly. For
 * malware results, rows are built when the sequence is enumerated, and the grid table is built
 * later from those same rows, using a stored layout or a default column set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Infrastructure;
using Infrastructure.Interfaces.Data;

using Data;
using Data.Files;
using Data.Memory;
using Data.Tags;
using Logic.DataContent;
using Logic.Services.BitDefender;
using Logic.Services.Media;

using WPFComponents.DataControllers.DataContainers;
using WPFComponents.WPFGrid;
using WPFComponents.Services.Layout;

using Zalvetor.Common.Services.Infrastructure;
using Interfaces.Services;
using Plugins.Codecs;
using WPFComponents.DataBinding.DataFiles;

namespace WPFComponents.DataControllers
{
    internal static class ExtractionDataController
	{
        public static IEnumerable<IDataContent> GetDataContents(ProjectState projectState, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Tree)
            {
                // Only the Tree view is supported; the factory captures projectState and returns
                // that same reference when loaded.
                yield return new LazyLoadDataContent<ProjectState>("ExtractionData", () => projectState);
            }
        }
    }

    internal static class ImageController
    {
        public static IEnumerable<IDataContent> GetDataContents(Image image, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Binary)
            {
                yield return new GenericDataContent<MemoryRange>("Binary", image.Memory);
            }
            else if (displayMethod == DisplayMethod.Highlights && MemoryRange.PrepareForHighlights)
            {
                // The image memory is converted to highlights only when the lazy content is
                // loaded, not when it is yielded.
                yield return new LazyLoadDataContent<Highlights>("Highlights", () => new Highlights(Highlights.FromMemoryRange(image.Memory)));
            }
        }
    }

    internal static class MalwareScannerController
    {
        public static IEnumerable<IDataContent> GetDataContents(
            Guid projectGuid, IList<InfectedNode> nodes, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Table)
            {
                // GetItems runs here, when the sequence is enumerated, so codecs are resolved
                // then; the table factory later reuses this list rather than rebuilding it.
                var items = GetItems(nodes);
                yield return new LazyLoadDataContent<ITableData>(
                    "WPFTable",
                    (Func<ITableData>)(() => GetTableData(projectGuid, items)));
            }
        }

        /// <summary>
        /// Indexes are 1-based in input order, so three nodes become items with Index 1, 2 and 3;
        /// an empty list gives an empty result. The media service is looked up once and used for
        /// every node's codec.
        /// </summary>
        public static IList<InfectedDataFileItem> GetItems(IList<InfectedNode> infectedNodes)
        {
            var items = new List<InfectedDataFileItem>();
            var mediaService = ServiceManager.Get<IMediaService>();
            int index = 1;
            foreach (var infectedNode in infectedNodes)
            {
                var codec = mediaService.GetCodec(infectedNode.Node);
                var item = new InfectedDataFileItem(infectedNode, codec) { Index = index++ };
                items.Add(item);
            }
            return items;
        }

        private static WPFComponents.WPFGrid.ITableData GetTableData(Guid projectGuid, IList<InfectedDataFileItem> items)
        {
            // Tags come only from the first item's node, and stay null when there are no items.
            var firstItem = items.FirstOrDefault();
            TagCollection tags = null;
            if (firstItem != null)
            {
                tags = firstItem.Node.Tags;
            }

            var layoutName = "InfectedDataFileItem";
            var layout = LayoutService.GetModelLayoutByName(layoutName);
            // A stored layout with this name is used as it is; CreateColumns is used only when
            // none exists, so edits to the columns below have no effect on a stored layout.
            if (layout == null)
            {
                layout = new ModelPresenter.TableLayout(layoutName);
                layout.Columns.AddRange(CreateColumns());
            }

            // Opening a row wraps its item in a DataFileItemDocumentWrapper and calls Open on it.
            var tableData = new WPFComponents.WPFGrid.TableData<InfectedDataFileItem>(layout, items, d => new WPFComponents.DataBinding.DataFiles.DataFileItemDocumentWrapper(d).Open(), tags)
            {
                ProjectGuid = projectGuid
            };
            return tableData;
        }

        private static IEnumerable<WPFComponents.WPFGrid.ColumnDescriptor> CreateColumns()
        {
            var columns = new List<WPFComponents.WPFGrid.ColumnDescriptor>();

            // The shared data-file default columns come first; the columns below are appended
            // after them in this order.
            columns.AddRange(WPFComponents.WPFGrid.ColumnDescriptor.GetDataFilesDefaultColumns());

            columns.Add(new ColumnDescriptor("Name", "GlobalName", "Fields[Name]", "DataFileItemColumn.Template", true, 150d, true) { IsField = true, IsFilterable = true });
            columns.Add(new ColumnDescriptor("Path", "GlobalPath", "Fields[Path]", "DataFileItemColumn.Template", true, 250d, true) { IsField = true, IsFilterable = true });
            columns.Add(new ColumnDescriptor("Size", "PresentationDataBindingDataFilesSize", "Fields[Size]", "DataFileItemColumn.Template", true, 60d, true) { IsField = true, IsFilterable = true });
            columns.Add(new ColumnDescriptor("Created", "GlobalCreated", "Fields[Created]", "DataFileItemColumn.Template", true, 130d, true) { IsField = true, IsFilterable = true });
            columns.Add(new ColumnDescriptor("Modified", "GlobalModified", "Fields[Modified]", "DataFileItemColumn.Template", true, 130d, true) { IsField = true, IsFilterable = true });
            columns.Add(new ColumnDescriptor("Accessed", "GlobalAccessed", "Fields[Accessed]", "DataFileItemColumn.Template", true, 130d, true) { IsField = true, IsFilterable = true });
            // Unlike the columns above, this one binds to BookmarkTooltipText with an empty
            // template and is not marked IsField.
            columns.Add(new ColumnDescriptor("BookmarkNote", "EntityBookmarkBookmarkNote", "BookmarkTooltipText", string.Empty, true, 150d, true) { IsFilterable = true });

            // The malware columns bind through the item's InfectedNode.MalwareInformation path and
            // are not marked IsField.
            columns.Add(new ColumnDescriptor("MalwareType", "MalwareScannerMalwareType", "InfectedNode.MalwareInformation.Type", "DataFileItemColumn.Template", true, 150d, true) { IsFilterable = true });
            columns.Add(new ColumnDescriptor("MalwareInformation", "MalwareScannerMalwareInformation", "InfectedNode.MalwareInformation.Information", "DataFileItemColumn.Template", true, 150d, true) { IsFilterable = true });

            return columns;
        }
    }

    internal static class MemoryNodeController
    {
        public static IEnumerable<IDataContent> GetDataContents(MemoryNode memoryNode, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Binary)
            {
                // The node is passed directly as the MemoryRange value, with no lazy factory.
                yield return new GenericDataContent<MemoryRange>("Binary", memoryNode);
            }
            else if (displayMethod == DisplayMethod.Highlights && MemoryRange.PrepareForHighlights)
            {
                yield return new LazyLoadDataContent<Highlights>("Highlights", () => new Highlights(Highlights.FromMemoryRange(memoryNode)));
            }
        }
    }
}
