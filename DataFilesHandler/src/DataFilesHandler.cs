/*
 * Tags file nodes in the data store by data signature and file extension, adds default metadata to
 * every node and pulls embedded content out as child nodes. Run checks the licence, builds the
 * extension and signature caches, then walks each file system to shift timestamps, write metadata
 * and collect the nodes that have data, ordered by offset. Each collected node that is still
 * untagged gets a deep inspection: a signature match, then a row scan for SQLite databases,
 * metadata and a location for images, or a JPEG scan for other untagged nodes. A final pass over
 * all nodes adds extension-based tags to any node that is still untagged. The two caches and the
 * location key set are instance state and must be filled before the checks that read them.
 */
namespace DataFilesHandler
{
    using Plugins.Data;
    using Zalvetor.Common.Services.Infrastructure;
    using Common.Resources;
    using Data.Files;
    using Data.Memory;
    using Data.Models;
    using Data.Models.LocationModels;
    using Data.Store;
    using Data.Tags;
    using DataFilesConfig;
    using DataFilesConfig.DataFiles;
    using DataFilesConfig.DataSignature;
    using EmbeddedFilesID;
    using Logic.Services.Media;
    using Logic.Services.Media.Codecs;
    using Plugins.Codecs;
    using Services.Configuration;
    using Services.Logger;
    using Services.Licensing;
    using Services.Trace;
    using SQLiteParser;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Utils.Collections;
    using Utils.Streams;
    using Utils.Types;
    using GenericImage = Logic.Services.Media.Codecs.GenericImage;

    /// <summary>
    /// Plugin that does all of the tagging and extraction in one Run call, keeping the caches and
    /// the set of seen location keys in fields between its helper methods.
    /// </summary>
    [DataPlugin("DataFilesHandler", false, true)]
    public class DataFilesHandler : PluginBase
    {
        private const string PLUGIN_NAME = "DataFilesHandler";

        public override void Run()
        {
            // The licence check comes first, so a disallowed plugin throws before any node, tag or
            // metadata is touched.
            if (!PluginsLicensingService.IsPluginAllowed(PLUGIN_NAME))
            {
                throw new PluginFeatureNotAllowedException(PLUGIN_NAME);
            }

            var configuration = ConfigurationService.GetSection<DataFilesConfiguration>();
            var datafiles = new DataFilesViewModel(configuration);

            // Must run before any signature or extension check, since CheckSignature,
            // FindEmbeddedInDatabase and CheckFileExtension all read the dictionaries built here.
            CreateCache(datafiles.DataFiles.Values);

            long numDataFiles = 0;
            long numSignatureFiles = 0;
            long numEmbeddedJpegs = 0;
            long numEmbeddedFilesFromDB = 0;

            List<Node> nodes = new List<Node>();
            foreach (FileSystem fs in DataStore.FileSystems)
            {
                // Nodes are keyed by the offset that AddDefaultMetadata reports, so the inspection
                // loop below visits each file system's nodes in the order the comparer gives those
                // offsets.
                SortedList<long, Node> allNodesFromSingleFileSystem = new SortedList<long, Node>(new NodeOffsetComparer());
                // Nodes for which AddDefaultMetadata reports -1, meaning no data or no chunks,
                // never enter this list and so are never deep-inspected.
                AddDefaultMetadataToNodes(fs.GetAllNodes(), allNodesFromSingleFileSystem);
                nodes.AddRange(allNodesFromSingleFileSystem.Values);
            }
            TraceService.Trace(TraceLevel.Info, "Finished files metadata update");

            TraceService.Trace(TraceLevel.Info, "Checking files for known data signatures:");
            // Seeds the key set with the locations already in the store, so that GetImageLocation
            // does not add a second copy of a location that already exists.
            CreatLocationHashset(DataStore.Models[typeof(Location)] as ModelCollection<Location>);
            {
                List<Location> imageLocations = new List<Location>();
                DeepNodeInspectionResult deepNodeInspectionResult = new DeepNodeInspectionResult();
                // A single JpegId instance is shared by every FindEmbeddedFiles call in this pass.
                JpegId jpegId = new JpegId(1);
                foreach (Node node in nodes)
                {
                    if (IsCanceled) { break; }
                    // Only file nodes that have data, allow tags and carry no tags yet are
                    // inspected, so nodes tagged earlier in processing keep their tags and skip
                    // the signature work.
                    if (node.Data != null && node.Data.Length != 0 && node.Type.HasFlag(NodeType.File) &&
                        !node.Tags.DisableTags && node.Tags.Count <= 0)
                    {
                        deepNodeInspectionResult.Add(DeepNodeInspection(node, imageLocations, jpegId));
                    }
                }
                numSignatureFiles = deepNodeInspectionResult.NumberOfSignatureFiles;
                numEmbeddedFilesFromDB = deepNodeInspectionResult.NumberOfEmbeddedFilesFromDB;
                numEmbeddedJpegs = deepNodeInspectionResult.NumberOfEmbeddedJpegs;

                // Image locations are gathered during the loop and added to the models in one
                // batch afterwards.
                DataStore.Models.AddRange(imageLocations);

                // This pass covers every file node, not just those collected above, but
                // CheckFileExtension returns 0 for any node that already has tags, so extensions
                // only fill in where the signature pass added nothing.
                foreach (Node node in DataStore.FileSystems.SelectMany(f => f.GetAllNodes()).
                Where(node => node.Type.HasFlag(NodeType.File)))
                {
                    numDataFiles += CheckFileExtension(node);
                }
                
                // The total is the sum of the extension count and the three counts from deep
                // inspection.
                TraceService.Trace(TraceLevel.Info, "Total Data Files found {0}", numDataFiles + numSignatureFiles + numEmbeddedJpegs + numEmbeddedFilesFromDB);
                TraceService.Trace(TraceLevel.Info, "Files found by signature check: {0}", numSignatureFiles);
                TraceService.Trace(TraceLevel.Info, "Embedded JPEGs files found: {0}", numEmbeddedJpegs);
                if (deepNodeInspectionResult.IsDbParseFailed)
                {
                    TraceService.Trace(TraceLevel.Warning, "Error while checking some of the databases for embedded files.");
                }
                TraceService.Trace(TraceLevel.Info, "Embedded files found in DB check: {0}", numEmbeddedFilesFromDB);
                TraceService.Trace(TraceLevel.Info, "Finished files extenstion check, found {0} files", numDataFiles);
            }
        }
        /// <summary>
        /// Records the key of each existing location; GetImageLocation later checks new locations
        /// against this set and adds their keys to it.
        /// </summary>
        private void CreatLocationHashset(IEnumerable<Location> locations)
        {
            foreach (Location location in locations)
            {
                _locationHashSet.Add(GetLocationKey(location));
            }
        }
        /// <summary>
        /// Looks up a codec for the node and merges the metadata it extracts into the node; used
        /// for top-level images, matched database cells and embedded JPEGs.
        /// </summary>
        private void AddImageMetadata(Node node)
        {
            var codec = _mediaService.GetCodec(node);
            _mediaService.ExtractAndMergeMetadata(codec, node);
        }
        /// <summary>
        /// Parses the node as an SQLite database and runs every cached signature over each
        /// qualifying byte-array cell. A cell with at least one match becomes a child node tagged
        /// with the matched signatures' tags. The return value counts successful tag additions, so
        /// one cell can add more than one. The "Row count" metadata holds the number of records
        /// read across all tables, and is "0" when the node does not parse as a database.
        /// </summary>
        private int FindEmbeddedInDatabase(Node node)
        {
            var result = new DataSignatureMatchResult();
            var count = 0;
            var totalNumOfRows = 0;
            var db = SQLiteParser.Database.FromNode(node);
            if (db == null)
            {
                node.MetaData.GetOrCreate("Row count", totalNumOfRows.ToString(), null);
                return 0;
            }
                
            foreach (var table in db.Tables)
            foreach (var record in db.ReadTableRecords(table))
            {
                foreach (var kv in record)
                {
                    // On cancel the partial count is returned and the "Row count" metadata is not
                    // written.
                    if(IsCanceled) { return count; }

                    var column = kv.Key;
                    var content = kv.Value;

                    // The minimum cell length is the smaller of the largest header offset and the
                    // largest footer offset among all signatures; for example, largest header
                    // offset 0 and largest footer offset 512 give 0, so every cell passes.
                    if (content.Length >= Math.Min(_signatureDict.Max(pair => pair.Key.HeaderMaxOffset),                       
                        _signatureDict.Max(pair => pair.Key.FooterMaxOffset)))
                    {
                        var data = content.Value as byte[];
                        if (data != null)
                        {
                            var exists = false;
                            foreach (var chunk in content.Source)
                            {
                                // A blob is skipped when any other memory range, with a Unique
                                // value different from the database node's own data, has its first
                                // chunk starting within this source chunk, that is, from
                                // chunk.Offset up to chunk.Offset + chunk.Length inclusive. Such
                                // content is treated as already represented by another node.
                                if (
                                    ((MemoryRange)chunk.BaseStream).GetUsers(chunk.Offset, chunk.Length + chunk.Offset).
                                        Any(
                                            memoryRange =>
                                                memoryRange.Unique != node.Data.Unique &&
                                                (memoryRange.Chunks.First().Offset >= chunk.Offset &&
                                                 !(memoryRange.Chunks.First().Offset > chunk.Offset + chunk.Length))))
                                {
                                    exists = true;
                                    break;
                                }
                            }

                            if (!exists)
                            {
                                var stream = new MemoryStream(data);
                                Node _node = null;
                                // All signatures are tried against the same cell, so a cell
                                // matching several signatures gets every one of their tags on a
                                // single child node.
                                foreach (var sig in _signatureDict)
                                {   
                                    var match = DataSignatureService.MatchSignature(stream, sig.Key, out result);
                                    if (!match)
                                        continue;
                                    if (_node == null)
                                    {
                                        // The row part of the name is the running count over all
                                        // tables, not a per-table index; for a node "a.db", the
                                        // row counted as 3, table t and column c, the name reads
                                        // "a.db_embedded_table-t_raw-3_column-c".
                                        _node = new Node($"{node.Name}_embedded_table-{table}_raw-{totalNumOfRows}_column-{column}", NodeType.File)
                                        {
                                            Deleted = node.Deleted,
                                            Data = new MemoryRange(content.Source)
                                        };
                                        node.Children.Add(_node);
                                    }
                                    // count rises only when AddRange reports that tags were added.
                                    if (_node.Tags.AddRange(sig.Value))
                                    {
                                        count++;
                                    }
                                }
                                // Codec metadata is extracted only for cells tagged as images,
                                // after all signatures have been tried.
                                if (_node != null && _node.Tags.Contains("Image"))
                                {
                                    AddImageMetadata(_node);
                                }
                            }
                        }
                    }
                }
                // Counts each record once, whether or not any of its cells matched.
                totalNumOfRows++;
            }
            node.MetaData.GetOrCreate("Row count", totalNumOfRows.ToString(), null);
            return count;
        }
        /// <summary>
        /// Builds a media-category Location from the coordinates in the node's metadata, links it
        /// to the node and adds a timestamp when a capture time is present. Returns null when there
        /// are no coordinates or when an equal key was already seen; otherwise it records the key
        /// so a later identical image location is dropped.
        /// </summary>
        private Location GetImageLocation(Node node)
        {
            var tup = GenericImage.LatLongMetadataField.GetCoordinates(node.MetaData);
            if (tup == null)
            {
                return null;
            }
            DateTime captureTime;
            var hasCaptureTime = GenericImage.CaptureTimeMetadataField.TryGetCaptureTime(node.MetaData, out captureTime);

            var location = new Location 
            {
                Deleted = node.Deleted,
                Category = { Value = ResourceService.GetString("DataModelsLocationCategoryMedia") },
                Position = { Value = new Coordinate(tup.Item1, tup.Item2) },
                Name = { Value = node.Name }
            };
            location.LinkModels(node);

            if (hasCaptureTime)
            {
                location.TimeStamp.Value = new TimeStamp(captureTime);
            }

            // The key is taken from the fully built location, including the optional timestamp.
            string locKey = GetLocationKey(location);
            bool doesLocationExists = _locationHashSet.Contains(locKey);
            if (doesLocationExists)
            {
                return null;
            }
            else
            {
                _locationHashSet.Add(locKey);
                return location;
            }
        }
        /// <summary>
        /// Deduplication depends entirely on Location.ToString, so two locations with the same
        /// string are treated as one.
        /// </summary>
        private static string GetLocationKey(Location location)
        {
            return location.ToString();
        }
        /// <summary>
        /// Shifts a node timestamp into the store's time zone, with the daylight-saving flag, only
        /// when both the timestamp and the zone are set.
        /// </summary>
        private void SetUtcOffset(TimeStamp timeStamp)
        {
            if (timeStamp != null && DataStore.TimeZoneInfo != null)
            {
                timeStamp.ShiftToTimeZone(DataStore.TimeZoneInfo, DataStore.EnableDaylightSavings);
            }
        }
        /// <summary>
        /// Display names for the metadata entries, resolved once per type from resources.
        /// </summary>
        private static readonly string DateTimeGroup = ResourceService.GetString("CoreFileSystemFileSystemNodeDateTime");
        private static readonly string CreationTimeName = ResourceService.GetString("CoreFileSystemFileSystemNodeCreationTime");
        private static readonly string ModifyTimeName = ResourceService.GetString("CoreFileSystemFileSystemNodeModifyTime");
        private static readonly string AccessTimeName = ResourceService.GetString("CoreFileSystemFileSystemNodeLastAccessTime");
        private static readonly string FileSizeName = ResourceService.GetString("ReportTemplateFileSize");
        private static readonly string ChunksName = ResourceService.GetString("CoreFileSystemFileSystemNodeFileChunks");
        private static readonly string DataOffsetName = ResourceService.GetString("CoreFileSystemFileSystemNodeFileDataOffsetName");
        private static readonly string OffsetsCategory = ResourceService.GetString("CoreFileSystemFileSystemNodeFileOffsetsCategory");
        private static readonly string PathName = ResourceService.GetString("GlobalPath");
        /// <summary>
        /// Writes the three timestamps, the path, the size, the chunk count and a data offset into
        /// the node metadata. The out value is -1 when there is no data or no chunk, the first
        /// highlighted offset within the innermost backing range when one exists, and long.MaxValue
        /// otherwise. For example, 1024 bytes of data whose highlight starts at 6656 give "1024
        /// Bytes" and "0x1A00".
        /// </summary>
        private static void AddDefaultMetadata(Node file, out long nodeOffset)
        {
            var metaData = file.MetaData;


            metaData.GetOrCreate(CreationTimeName, file.CreationTime != null ? file.CreationTime.ToString() : String.Empty, DateTimeGroup);
            metaData.GetOrCreate(ModifyTimeName, file.ModifyTime != null ? file.ModifyTime.ToString() : String.Empty, DateTimeGroup);
            metaData.GetOrCreate(AccessTimeName, file.AccessTime != null ? file.AccessTime.ToString() : String.Empty, DateTimeGroup);
            metaData.GetOrCreate(PathName, file.AbsolutePath);
            nodeOffset = -1;
            MemoryRange data = file.Data;
            if (data != null)
            {
                metaData.GetOrCreate(FileSizeName, string.Format("{0} Bytes", data.Length));
                metaData.GetOrCreate(ChunksName, data.ChunkCount.ToString());
                var firstChunk = data.Chunks.FirstOrDefault();
                if (firstChunk != null)
                {
                    // When the first chunk comes from a NullStream and a second chunk exists, the
                    // second chunk is used to locate the data instead.
                    if (firstChunk.BaseStream is NullStream)
                    {
                        var allChunks = data.Chunks.ToList();
                        if (allChunks.Count > 1)                        
                        {
                            firstChunk = allChunks[1];
                        }
                    }
                    MemoryRange targetMemoryRange = data;
                    // Descends through nested MemoryRange base streams to the innermost backing
                    // range, stopping early at a MemoryNode whose first chunk is not itself backed
                    // by a MemoryNode.
                    while (firstChunk.BaseStream is MemoryRange)
                    {
                        targetMemoryRange = firstChunk.BaseStream as MemoryRange;
                        firstChunk = targetMemoryRange.Chunks.First();
                        if (targetMemoryRange is MemoryNode && !(firstChunk.BaseStream is MemoryNode))
                        {
                            break;
                        }
                    }
                    var firstHighlighedChunk = data.GetHighlights(targetMemoryRange).FirstOrDefault();
                    if (firstHighlighedChunk != null)
                    {
                        nodeOffset = firstHighlighedChunk.Offset;
                        metaData.GetOrCreate(DataOffsetName, string.Format("0x{0:X}", nodeOffset), OffsetsCategory);
                    }
                    else
                    {
                        // long.MaxValue places nodes without a highlight after those with a known
                        // offset, while the metadata still shows the offset of the chunk reached
                        // by the descent.
                        nodeOffset = long.MaxValue;
                        metaData.GetOrCreate(DataOffsetName, string.Format("0x{0:X}", firstChunk.Offset), OffsetsCategory);
                    }
                }
            }
        }
        /// <summary>
        /// Returns 1 when a signature matches and its tags could be added, otherwise 0; the first
        /// matching signature ends the search.
        /// </summary>
        private int CheckSignature(Node file)
        {
            int count = 0;
            if (file.Data==null || 0 == file.Size)
            {
                return count;
            }
            //Running signature matching only for remaining descriptors
            var sigs = _signatureDict.Where(s => s.Value.Except(file.Tags).Any());

            // sigs is a lazy query, so it is evaluated again by the foreach below against the same
            // tags.
            if (!sigs.Any())
            {
                return count;
            }

            Stream stream =  new BufferedStream(file.Data, DataSignatureService.MaxMatchLength); //wrapping the stream to use BufferedStream as it is faster than our random access via a read only stream
           
            DataSignatureMatchResult result;
            foreach (var sig in sigs)
            {
                bool match = DataSignatureService.MatchSignature(stream, sig.Key, out result);
                if (match)
                {
                    if (file.Name != null && file.Name.ToLower().EndsWith(".m4a") && sig.Value.Contains("Video"))//m4a is classified as video due to the mp4 header, tag it as audio instead
                    {
                        if (!file.Tags.Add("Audio"))
                        {
                            break;//could not add tag no need to continue all other checks will fail to add too
                        }
                        count++;
                        break;
                    }
                    if (!file.Tags.AddRange(sig.Value))
                    {
                        break; //could not add tag no need to continue all other checks will fail to add too
                    }
                    count++; //Data file identified by signature check
                    break;// got a match don't try the other signatures for the file
                }
            }
            return count;
        }

        /// <summary>
        /// The service is fetched when the plugin is constructed, and the cast throws unless the
        /// registered implementation is a MediaService.
        /// </summary>
        private readonly MediaService _mediaService = (MediaService)ServiceManager.Get<Interfaces.Services.IMediaService>();
        /// <summary>
        /// Keys of locations that already exist or were created in this run.
        /// </summary>
        private readonly HashSet<string> _locationHashSet = new HashSet<string>();

        /// <summary>
        /// Shifts each node's timestamps before writing metadata, so the stored time strings
        /// reflect the shifted times. On cancel it returns at once, leaving the remaining nodes
        /// without metadata and out of the list.
        /// </summary>
        private void AddDefaultMetadataToNodes(IEnumerable<Node> allNodes, SortedList<long, Node> allNodesFromSingleFileSystem)
        {
            long nodeOffset;
            foreach (Node node in allNodes)
            {
                if (IsCanceled) { return; }

                SetUtcOffset(node.AccessTime);
                SetUtcOffset(node.CreationTime);
                SetUtcOffset(node.ModifyTime);
                AddDefaultMetadata(node, out nodeOffset);

                if (nodeOffset != -1)
                {
                    // SortedList.Add throws ArgumentException when the comparer reports the key
                    // equal to one already present.
                    allNodesFromSingleFileSystem.Add(nodeOffset, node);
                }
            }
        }
        /// <summary>
        /// Counts the extension keys that the lowercased name ends with and whose tags could be
        /// added; for example, "Photo.JPG" becomes "photo.jpg" and matches a ".jpg" key. Names
        /// without a dot and nodes that already have tags give 0.
        /// </summary>
        private int CheckFileExtension(Node file)
        {
            if (file.Name == null)
            {
                return 0;
            }
            if ((file.Tags.Count > 0))
            {
                return 0;
            }

            var count = 0;
            var lowname = file.Name.ToLower();
            if (lowname.Contains("."))
            {
                foreach (var kvpair in _extensionDict.Where(kvpair => lowname.EndsWith(kvpair.Key)))
                {
                    if (file.Tags.AddRange(kvpair.Value))
                    {
                        count++;
                    }
                }
            }

            return count;
        }
        /// <summary>
        /// Collects the regions of the file's data already covered by child nodes, keeping the
        /// longest chunk at each offset, and scans only the gaps for embedded JPEGs. Each JPEG
        /// found becomes a child named after the file with a running number, for example
        /// "a.bin_embedded_1.jpg", backed by a subrange of the file data. The return counts the
        /// children that newly received the "Image" tag.
        /// </summary>
        private int FindEmbeddedFiles(Node file, JpegId jpegId)
        {
            var usedParts = new Dictionary<long, long>();
            // Find used parts
            foreach (var childNode in file.Children)
                if (childNode.Data != null && childNode.Data.Length != 0)
                    foreach (var chunk in childNode.Data.GetHighlights(file.Data))
                    {
                        if (!usedParts.ContainsKey(chunk.Offset)) //new offset - add it
                            usedParts.Add(chunk.Offset, chunk.Length);
                        else if (usedParts[chunk.Offset] < chunk.Length) //got to same offset - keep the longer chunk
                            usedParts[chunk.Offset] = chunk.Length;
                    }

            
            var allParts = NegateOffsetLength(usedParts, file.Data.Length);
            
            // Search free parts for Embedded Jpegs
            var count = 0;
            var iNodes = 0;
            foreach (var part in allParts)
                foreach (var jpgInfo in jpegId.GetEmbeddedJPEGs(file.Data, part.Offset, part.Length))
                {
                    // On cancel it returns 0, although the children already added stay attached to
                    // the file.
                    if (_cancel)
                    {
                        return 0;
                    }
                    iNodes++;
                    var newNode = new Node(string.Format("{0}_embedded_{1}.jpg", file.Name, iNodes), NodeType.File | NodeType.Embedded)
                    {
                        Deleted = file.Deleted,
                        Data = file.Data.GetSubRange(jpgInfo.Offset, jpgInfo.Length)
                    };
                    file.Children.Add(newNode);

                    if (newNode.Tags.Add("Image"))
                    {
                        count++; //Found an embedded JPEG
                        AddImageMetadata(newNode);
                    }
                }
            
            return count;
        }
        /// <summary>
        /// Offset and length of a byte region, ordered by offset and then by length.
        /// </summary>
        class OffsetLengthPair : IComparable<OffsetLengthPair>
        {
            public OffsetLengthPair(long offset, long length)
            {
                Offset = offset;
                Length = length;
            }
            public OffsetLengthPair(Chunk chunk)
            {
                Offset = chunk.Offset;
                Length = chunk.Length;
            }

            public long Offset;
            public long Length;

            public int CompareTo(OffsetLengthPair other)
            {
                int c = Offset.CompareTo(other.Offset);
                if (c == 0)
                {
                    c = Length.CompareTo(other.Length);
                }
                return c;
            }
        }
        /// <summary>
        /// Returns the gaps that the used regions leave in [0, totalLength), or the whole range
        /// when there are none. For a total of 100 and used regions {10:20, 25:10, 60:50}, the
        /// result is (0,10) and (35,25), and the scan stops once the end reaches 110. A used region
        /// starting past the end, such as 150 with a total of 100, first yields (0,150), which the
        /// clamp cuts to (0,100).
        /// </summary>
        private IEnumerable<OffsetLengthPair> NegateOffsetLength(Dictionary<long, long> usedParts, long totalLength)
        {
            var parts = new List<OffsetLengthPair>();
            if (!usedParts.Any())
            {
                parts.Add(new OffsetLengthPair(0, totalLength));
                return parts;
            }

            var sortedByOffset = usedParts.Keys.ToList();
            sortedByOffset.Sort();

            long lastOffset = 0;
            foreach (var chunkOffset in sortedByOffset)
            {
                // Regions that overlap ones already passed add no gap, because lastOffset only
                // moves forward.
                if (lastOffset < chunkOffset)
                {
                    parts.Add(new OffsetLengthPair(lastOffset, chunkOffset - lastOffset));
                    lastOffset = chunkOffset;
                }
                if (lastOffset < (chunkOffset + usedParts[chunkOffset]))
                {
                    lastOffset = (chunkOffset + usedParts[chunkOffset]);
                }
                if (lastOffset >= totalLength)
                {
                    break;
                }
            }
            if (lastOffset < totalLength)
            {
                parts.Add(new OffsetLengthPair(lastOffset, totalLength - lastOffset));
            }
            if (parts.Count != 0 && parts[parts.Count - 1].Offset + parts[parts.Count - 1].Length > totalLength) //clamp the last part to the total length
            {
                parts[parts.Count - 1].Length = totalLength - parts[parts.Count - 1].Offset;
            }
            return parts;
        }

        #region cache
        /// <summary>
        /// Builds both lookup caches from the active data files only: lowercased extension keys
        /// with a leading dot, and descriptors for their active signatures, each mapped to the
        /// file's tag set. Both "JPG" and "*.jpg" become ".jpg". A signature that fails to assemble
        /// is logged and left out, and the other signatures are still added.
        /// </summary>
        private void CreateCache(IEnumerable<DataFile> values)
        {
            _extensionDict = new Dictionary<string, HashSet<string>>();
            _signatureDict = new Dictionary<DataSignatureDescriptor, HashSet<string>>();
            foreach (var datafile in values.Where(df => df.Active))
            {
                foreach (var extension in datafile.Extensions)
                {
                    var splits = extension.ToLower().Split(new[] { '.' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    if (splits.Length != 0)
                    {
                        SafeAdd(_extensionDict, "." + splits[splits.Length - 1], datafile.TagAs);
                    }
                }
                foreach (var signature in datafile.Signatures.Where(s => s.Active))
                {
                    try
                    {
                        var header = string.IsNullOrEmpty(signature.Header) ? null : DataSignatureService.AssembleSignature(signature.Header);
                        var footer = string.IsNullOrEmpty(signature.Footer) ? null : DataSignatureService.AssembleSignature(signature.Footer);
                        DataSignatureDescriptor sign = new DataSignatureDescriptor()
                        {
                            Active = signature.Active,
                            Name = signature.Name,
                            Header = header,
                            Footer = footer,
                            HeaderMaxOffset = signature.MaxHeaderOffset,
                            FooterMaxOffset = signature.MaxFooterOffset 
                        };
                        SafeAdd(_signatureDict, sign, datafile.TagAs);
                    }
                    catch
                    {
                        TraceService.Trace(TraceLevel.Error, string.Format("Cannot use signature {0}.{1}", datafile.Description, signature.Name));
                    }
                }
            }
        }
        /// <summary>
        /// True when the node has any tag other than "Database"; DeepNodeInspection reaches this
        /// only for nodes that are neither databases nor images, so a node tagged by its signature
        /// as anything else skips the JPEG scan.
        /// </summary>
        private static bool AlreadyTagged(TagCollection tags)
        {
            return tags.Count != 0 && !tags.Contains("Database");
        }
        /// <summary>
        /// Creates the value set on first use of a key; a value already present for that key is not
        /// added a second time.
        /// </summary>
        private void SafeAdd<TKey, TValue>(Dictionary<TKey, HashSet<TValue>> dict, TKey key, TValue value)
        {
            HashSet<TValue> set;
            if (!dict.TryGetValue(key, out set))
            {
                dict[key] = set = new HashSet<TValue>();
            }
            set.Add(value);
        }
        #endregion
        #region node inspection

        /// <summary>
        /// Runs the signature check first, because the tags it adds decide which branch follows:
        /// database scan, image metadata and location, or JPEG scan for nodes still untagged. A
        /// database that fails to parse is logged and flagged only when the node is not deleted;
        /// failures on deleted nodes are dropped quietly.
        /// </summary>
        private DeepNodeInspectionResult DeepNodeInspection(Node node, List<Location> imageLocations, JpegId jpegId)
        {
            DeepNodeInspectionResult deepNodeInspectionResult = new DeepNodeInspectionResult();
            if (node.Tags.DisableTags ||
                !node.Type.HasFlag(NodeType.File) || node.Data == null || node.Data.Length == 0)
            {
                return deepNodeInspectionResult;
            }

            deepNodeInspectionResult.NumberOfSignatureFiles += CheckSignature(node);
            if (node.Tags.Contains("Database"))
            {
                try
                {
                    deepNodeInspectionResult.NumberOfEmbeddedFilesFromDB += FindEmbeddedInDatabase(node);
                }
                catch (Exception ex)
                {
                    if (node.Deleted != DeletedState.Deleted)
                    {
                        ServiceLog.Error("Failed parsing the DB '{0}' for embedded content.", node.AbsolutePath);
                        ServiceLog.Error(ex);
                        deepNodeInspectionResult.IsDbParseFailed = true;
                    }
                }
            }
            else if (node.Tags.Contains("Image"))
            {
                AddImageMetadata(node);
                var imageLocation = GetImageLocation(node);
                // default(Location) is null, so this skips images without coordinates and
                // locations already seen.
                if (imageLocation != default(Location))
                {
                    imageLocations.Add(imageLocation);
                }
            }
            else if (!AlreadyTagged(node.Tags))
            {
                deepNodeInspectionResult.NumberOfEmbeddedJpegs += FindEmbeddedFiles(node, jpegId);
            }
            
            return deepNodeInspectionResult;
        }
        #endregion

        /// <summary>
        /// Maps each lowercased extension, with its leading dot, to the tags it adds; filled by
        /// CreateCache.
        /// </summary>
        private Dictionary<string, HashSet<string>> _extensionDict;
        /// <summary>
        /// Maps each assembled signature to the tags it adds; filled by CreateCache.
        /// </summary>
        private Dictionary<DataSignatureDescriptor, HashSet<string>> _signatureDict;
    }

    /// <summary>
    /// Counts from one deep inspection; Run sums them through Add into one total for the whole
    /// pass.
    /// </summary>
    class DeepNodeInspectionResult
    {
        public int NumberOfSignatureFiles { get; set; }
        public int NumberOfEmbeddedFilesFromDB { get; set; }
        public int NumberOfEmbeddedJpegs { get; set; }
        public bool IsDbParseFailed { get; set; }

        /// <summary>
        /// Adds the three counts and ORs the failure flag, so a single failed database marks the
        /// whole total.
        /// </summary>
        public void Add(DeepNodeInspectionResult other)
        {
            NumberOfSignatureFiles += other.NumberOfSignatureFiles;
            NumberOfEmbeddedFilesFromDB += other.NumberOfEmbeddedFilesFromDB;
            NumberOfEmbeddedJpegs += other.NumberOfEmbeddedJpegs;
            IsDbParseFailed |= other.IsDbParseFailed;
        }
    }
}
