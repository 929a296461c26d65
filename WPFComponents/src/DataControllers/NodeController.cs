/*
 * Turns a node into the data contents a viewer can show, chosen by display method. For the main
 * view it reads the contents from the node's codec. It skips the codec's own binary entry, merges
 * any metadata entry into the node and passes the rest through. It then adds a binary entry when
 * the licence allows the hex view and the node has data, and a metadata entry when the node has
 * any. For the highlight view it yields one lazily built highlights entry, but only while
 * MemoryRange.PrepareForHighlights is set.
 */
using System.Collections.Generic;
using Zalvetor.Common.Services.Infrastructure;
using Zalvetor.Common.Services.Interfaces.Licensing;
using Data;
using Data.Core;
using Data.Files;
using Data.Memory;
using Infrastructure;
using Infrastructure.Interfaces.Data;
using Interfaces.Services;
using Logic.DataContent;
using Logic.Services.Media;
using Plugins;
using WPFComponents.DataControllers.DataContainers;

namespace WPFComponents.DataControllers
{
    internal static class NodeController
    {
        public static IEnumerable<IDataContent> GetDataContents(Node node, DisplayMethod displayMethod)
        {
            if (displayMethod == DisplayMethod.Main)
            {
                // The codec item is disposed when the loop leaves the using block or the
                // enumerator is disposed, before the entries below are yielded.
                using (var codec = DataFileItem.GetFromCodec(node, ServiceManager.Get<IMediaService>().GetCodec(node)))
                {
                    var data = codec.DataContent;
                    foreach (var dataContent in data)
                    {
                        switch (dataContent.Name)
                        {
                            case "Binary":
                                // This binary entry is dropped; a binary entry built from
                                // node.Data is yielded later, under the licence check.
                                continue;
                            case "MetaData":
                                var md = dataContent.Data as MetaData;
                                // Codec metadata goes into the node instead of being yielded, so
                                // it shows up in the single combined MetaData entry below.
                                node.MetaData.Merge(md);
                                break;
                            default:
                                yield return dataContent;
                                break;
                        }
                    }
                }

                if (ServiceManager.Get<ILicenseService>().IsFeatureAllowed("HexView"))
                {
                    if (node.Data != null && node.Data.Length > 0)
                        yield return new GenericDataContent<MemoryRange>("Binary", node.Data);
                }

                // This runs after the merge above, so a node whose only metadata came from the
                // codec still gets an entry.
                if (node.MetaData.Count > 0)
                {
                    yield return new GenericDataContent<MetaData>("MetaData", node.MetaData);
                }
            }
            else if (displayMethod == DisplayMethod.Highlight && MemoryRange.PrepareForHighlights) 
            {
                // The highlights are computed from node.Data only when the lazy content is first
                // loaded, not while enumerating.
                yield return
                    new LazyLoadDataContent<Highlights>
                        ("Highlights", () => new Highlights(Highlights.FromMemoryRange(node.Data)));
            }
        }
    }
}
