/*
 * Picks codecs for nodes and merges metadata extracted by a codec into the node. The constructor
 * indexes every codec plugin type by the tags its CodecAttribute lists. Codec instances are
 * created only on first request and are then cached per type. A node's candidates are the codecs
 * for each of its tags in order, followed by FallbackCodec, and the first that reports support is
 * used. Nodes already handled are tracked by id and dropped when their project closes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Data.Core;
using Data.Files;
using Interfaces.Services;
using Logic.Services.Media.Codecs;
using Logic.Services.Plugins;
using Logic.Services.Project;
using Utils.Streams;
using Infrastructure.Events.Project;
using Plugins.Codecs;

namespace Logic.Services.Media
{
    public class MediaService : IMediaService
    {
        /// <summary>
        /// Maps each tag to codec types; it is filled once in the constructor, and a type is listed
        /// under every tag it declares.
        /// </summary>
        private readonly Dictionary<string, List<Type>> _codecsForTag = new Dictionary<string, List<Type>>();
        private readonly ConcurrentDictionary<Type, ICodec> _loadedCodecs = new ConcurrentDictionary<Type, ICodec>();
        private readonly Dictionary<Guid, Node> _nodesExtractedMetadata = new Dictionary<Guid, Node>();

        public MediaService()
        {
            MapCodecsToTags();
            ProjectService.ProjectClosing += ProjectServiceProjectClosing;
        }

        private void ProjectServiceProjectClosing(object sender, ProjectEventArgs e)
        {
            var nodeIds = _nodesExtractedMetadata.Keys.ToArray(); // copy before loop
            foreach (var nodeId in nodeIds)
            {
                var node = _nodesExtractedMetadata[nodeId];
                // Drops entries whose node has no file system or belongs to the closing project;
                // entries for other projects stay.
                if (node.FileSystem == null || node.FileSystem.DataStore.ProjectState.Guid == e.ProjectState.Guid)
                {
                    _nodesExtractedMetadata.Remove(nodeId);
                }
            }
        }
        
        public void RemoveNode(Guid id)
        {
            _nodesExtractedMetadata.Remove(id);
        }

        public void ExtractAndMergeMetadata(ICodec codec, Node node)
        {
            // The node is recorded before its data is checked, so a node with empty data, or one
            // whose codec throws, is never tried again; every exception is swallowed.
            try
            {
                Guid nodeId = node.Id;

                //check if the node already extracted 
                if (_nodesExtractedMetadata.ContainsKey(nodeId))
                    return;

                //add the node to the nodes dictionary so we will know it's meta data was already processed
                _nodesExtractedMetadata.Add(nodeId, node);

                //if the node doesn't contains any data to extract, there is no need to
                if (node.Data == null || node.Data.Length == 0)
                    return;

                // The buffer size is the smaller of 1048576 and the data length, so a 300-byte
                // stream gets a 300-byte buffer.
                var wrappedStream = new BufferedStreamPlus(node.Data, (int)Math.Min(1048576, node.Data.Length));
                MetaData metaData = codec.GetMetaData(wrappedStream);
                if (metaData == null)
                    return;

                node.MetaData.Merge(metaData);
            }
            catch
            {
            }
        }

        private void MapCodecsToTags()
        {
            foreach (Type codecType in PluginsService.GetAvailablePlugins<ICodec>())
            {
                var codecAttribute = PluginsService.GetPluginAttribute<CodecAttribute>(codecType);
                foreach (string tag in codecAttribute.Tags)
                {
                    List<Type> codecList;
                    if (!_codecsForTag.TryGetValue(tag, out codecList))
                    {
                        codecList = _codecsForTag[tag] = new List<Type>();
                    }
                    codecList.Add(codecType);
                }
            }
        }

        private IEnumerable<ICodec> GetCodecsForTag(string tag)
        {
            List<Type> codecList;
            if (_codecsForTag.TryGetValue(tag, out codecList))
            {
                // Enumeration is lazy, so a codec plugin is loaded only when a caller iterates as
                // far as it.
                foreach (var codecType in codecList)
                {
                    var codec = GetCodec(codecType);
                    yield return codec;
                }
            }
        }

        private ICodec GetCodec(Type codecType)
        {
            ICodec codec;
            if (!_loadedCodecs.TryGetValue(codecType, out codec))
            {
                // Each codec type is instantiated once and the same instance is reused on later
                // requests.
                _loadedCodecs[codecType] = codec = PluginsService.LoadPlugin<ICodec>(codecType);
            }
            return codec;
        }

        private IEnumerable<ICodec> GetCodecsForNode(Node node)
        {
            // FallbackCodec is loaded on every call, before any tag codec is tried, and is always
            // the last candidate.
            var allCodecs = new[] { GetCodec(typeof(FallbackCodec)) };
            return node.Tags.SelectMany(GetCodecsForTag).Concat(allCodecs);
        }

        public ICodec GetCodec(Node node)
        {
            var codecs = GetCodecsForNode(node);
            // Stops at the first codec whose IsSupported accepts the data, so codecs further down
            // the list are never loaded; returns null if none accepts it.
            return codecs.FirstOrDefault(c => c.IsSupported(node.Data));
        }

        private void BlockProcessNode(Node node)
        {
        }
    }
}
