/*
 * Builds lazily loaded view contents for manual evidence, data-file and device-info selections,
 * keyed by display method. Each controller is an iterator, so nothing is bound until the caller
 * enumerates it. The table, tree view, thumbnail, properties or highlight data inside each content
 * is built only when its factory runs. Manual evidence items are first wrapped into numbered
 * data-file items with codecs from the media service, then laid out by media type. Highlights pair
 * memory chunks with their owning range and convert to and from owned chunks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Components.PropertiesView.Model;
using Data.Core;
using Data.Device;
using Data.Files;
using Data.Memory;
using Data.Store;
using Data.Tags;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Logic.DataContent;
using Plugins.Codecs;
using Utils.Streams;
using WPFComponents.DataBinding.DataFiles;
using WPFComponents.DataBinding.DeviceInfo;
using WPFComponents.DataControllers.DataContainers;
using WPFComponents.Services.Document;
using WPFComponents.Services.Layout;
using WPFComponents.WPFGrid;
using WPFComponents.WPFTreeView;
namespace WPFComponents.DataControllers
{
    internal static class ManualEvidenceController
    {
        /// <summary>
        /// Only Table display yields anything. Each content calls BindDataFileItems inside its own
        /// factory, so the table and thumbnails each bind a separate item list when loaded.
        /// </summary>
        public static IEnumerable<IDataContent> GetDataContents(IList<ManualEvidence> evidenceItems, DisplayMethod displayMethod, string mediaType, System.Guid projectId)
        {
            if (displayMethod == DisplayMethod.Table)
            {

                yield return new LazyLoadDataContent<ITableData>("WPFTable", () => GetTableData(BindDataFileItems(evidenceItems), mediaType, projectId));

                // Thumbnails are offered only for the "Image" media type, and they use the same
                // "ManualEvidence.Image" layout as the table in that case.
                if (mediaType == "Image")
                {
                    yield return new LazyLoadDataContent<ITableData>("Thumbnails",() => GetTableData(BindDataFileItems(evidenceItems), "Image", projectId));
                }
            }
        }
        /// <summary>
        /// Builds the table rows from the bound items; opening a row wraps that item in a
        /// DataFileItemDocumentWrapper and opens it.
        /// </summary>
        private static ITableData GetTableData(IEnumerable<global::Logic.Services.ManualEvidence.ManualEvidenceDataFileItem> dataFileItems, string mediaType, System.Guid projectId)
        {
            
            // The layout name is the prefix plus the media type, so "Video" looks up
            // "ManualEvidence.Video".
            var layout = LayoutService.GetModelLayoutByName("ManualEvidence." + mediaType);

            // Tags come from the first item; an empty item list passes no tags.
            var result = new TableData<global::Logic.Services.ManualEvidence.ManualEvidenceDataFileItem>(layout, dataFileItems,
                d => new DataFileItemDocumentWrapper(d).Open(), dataFileItems.FirstOrDefault()?.Node.Tags)
            { ProjectGuid = projectId };

            return result;
        }
        /// <summary>
        /// A null list returns an empty list rather than null, so callers can enumerate the result
        /// without a check.
        /// </summary>
        public static IList<global::Logic.Services.ManualEvidence.ManualEvidenceDataFileItem> BindDataFileItems(IList<ManualEvidence> nodes)
        {
            IList<global::Logic.Services.ManualEvidence.ManualEvidenceDataFileItem> dataFileItems = new List<global::Logic.Services.ManualEvidence.ManualEvidenceDataFileItem>();

            if (nodes != null)
            {
                // The media service is resolved once per call, and only when there are nodes to
                // bind.
                var mediaService = global::Zalvetor.Common.Services.Infrastructure.ServiceManager.Get<global::Interfaces.Services.IMediaService>();

                for (int i = 0; i < nodes.Count; i++)
                {
                    ICodec codec = mediaService.GetCodec(nodes[i].Node);
                    global::Logic.Services.ManualEvidence.ManualEvidenceDataFileItem evidenceItem = new global::Logic.Services.ManualEvidence.ManualEvidenceDataFileItem(nodes[i], codec);
                    // Index is one-based: the third evidence item gets Index 3.
                    evidenceItem.Index = i + 1;
                    dataFileItems.Add(evidenceItem);
                }
            }
            return dataFileItems;
        }
    }
}
namespace WPFComponents.DataControllers.DataContainers
{
    /// <summary>
    /// Pairs a chunk of memory with the MemoryRange it was taken from.
    /// </summary>
    internal class Highlight
    {
        public Highlight(Chunk chunk, MemoryRange owner)
        {
            Chunk = chunk;
            Owner = owner;
        }

        public Chunk Chunk { get; private set; }
        public MemoryRange Owner { get; private set; } // Has to hold data so it doesn't get gc-ed
    }

    internal class Highlights : List<Highlight>
    {
        public Highlights()
        {
        }

        public Highlights(IEnumerable<Highlight> highlights)
            : base(highlights)
        {
        }

        /// <summary>
        /// A null range yields no highlights; every chunk of one range shares that range as its
        /// owner.
        /// </summary>
        public static IEnumerable<Highlight> FromMemoryRange(MemoryRange memoryRange)
        {
            if (memoryRange != null)
            {
                using (var chunks = memoryRange.Chunks.GetEnumerator())
                {
                    while (chunks.MoveNext())
                    {
                        var chunk = chunks.Current;
                        yield return new Highlight(chunk, memoryRange);
                    }
                }
            }
        }

        public static IEnumerable<Highlight> FromOwnedChunks(IEnumerable<OwnedChunk> ownedChunks)
        {
            foreach (var ownedChunk in ownedChunks)
            {
                // An owner that is not a MemoryRange becomes a null Owner here.
                yield return new Highlight(ownedChunk, ownedChunk.Owner as MemoryRange);
            }
        }

        public static IEnumerable<Highlight> FromChunks(IEnumerable<Chunk> chunks)
        {
            // Chunks that are not OwnedChunk are dropped, so plain chunks produce no highlight.
            return FromOwnedChunks(chunks.Where(c => c is OwnedChunk).Cast<OwnedChunk>());
        }

        public IEnumerable<OwnedChunk> ToOwnedChunks()
        {
            foreach (var highlight in this)
            {
                // Rebuilds an owned chunk from each pair, so FromOwnedChunks followed by
                // ToOwnedChunks keeps chunk and owner together.
                yield return new OwnedChunk(highlight.Chunk, highlight.Owner);
            }
        }

        public IEnumerable<Chunk> ToChunks()
        {
            // The cast succeeds because every item is an OwnedChunk, which is a Chunk.
            return ToOwnedChunks().Cast<Chunk>();
        }
    }
} //WPFComponents.DataControllers.DataContainers
namespace WPFComponents.DataControllers
{
    internal static class DataFilesController
    {
        public static IEnumerable<IDataContent> GetDataContents(Guid projectId, IList nodes, DisplayMethod displayMethod, string mediaType, bool isCarved)
        {
            if (displayMethod == DisplayMethod.Table)
            {
                // Null when nodes is not an IList<Node>; the tree view is then skipped, but the
                // table and thumbnails still receive it.
                var nodeCollection = nodes as IList<Node>;

                // The WpfTable data is always available
                yield return new LazyLoadDataContent<ITableData>("WPFTable",
                    () => DataFilesBinder.GetTableData(projectId, DataFilesBinder.BindDataFilesItems(nodeCollection), MediaTags.All.Contains(mediaType) ? mediaType : null, isCarved), nodes);

                // The folder tree is offered only for a non-empty, non-carved node list.
                if (nodeCollection != null && nodeCollection.Count > 0 && !isCarved)
                {
                    // Runs when a tree node is opened; an argument that is not a
                    // TreeViewNodeDataFileItemVM reaches the document as null.
                    Action<object> action = (o) =>
                                            {
                                                var edoc = new DataBinding.DataFiles.TreeViewNodeItemDocument
                                                          (projectId, o as TreeViewNodeDataFileItemVM, mediaType);
                                                DocumentService.Open(edoc, projectId);
                                            };

                    yield return new LazyLoadDataContent<ITreeviewData>("WPFTreeView", () => DataFilesBinder.GetFoldersNodes(nodeCollection, action));
                }

                if (mediaType == "Image")
                {
                    yield return new LazyLoadDataContent<ITableData>("Thumbnails",() => DataFilesBinder.GetTableData(projectId, DataFilesBinder.BindDataFilesItems(nodeCollection), MediaTags.All.Contains(mediaType) ? mediaType : null, isCarved), nodes);
                }
            }
        }
    }
} //WPFComponents.DataControllers
namespace WPFComponents.DataControllers
{
    internal static class DeviceInfoController
    {
        public static IEnumerable<IDataContent> GetDataContents(DeviceInfo deviceInfo, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Table)
            {
                yield return new LazyLoadDataContent<PropertyStore>("Properties", () => DeviceInfoBinder.BindProperties(deviceInfo));
            }

            // Hex viewer highlights are offered only while MemoryRange.PrepareForHighlights is
            // set.
            if (displayMethod == DisplayMethod.HexViewer && MemoryRange.PrepareForHighlights)
            {
                yield return new LazyLoadDataContent<Highlights>("Highlights", () => new Highlights(GetFieldHighlights(deviceInfo)));
            }
        }
        /// <summary>
        /// Flattens the highlights of each field's source range, in field order.
        /// </summary>
        private static IEnumerable<Highlight> GetFieldHighlights(IEnumerable<MetaDataField> deviceInfo)
        {
            foreach (var field in deviceInfo)
            {
                foreach (var highlight in Highlights.FromMemoryRange(field.Source))
                {
                    yield return highlight;
                }

            }
        }


        /// <summary>
        /// A single field yields only hex viewer highlights from its own source range; other
        /// display methods yield nothing.
        /// </summary>
        public static IEnumerable<IDataContent> GetDataContents(MetaDataField metaDataField, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.HexViewer)
            {
                yield return new LazyLoadDataContent<Highlights>("Highlights", () => new Highlights(Highlights.FromMemoryRange(metaDataField.Source)));
            }
        }
    }
}
