using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zalvetor.Physical.Chains;
using Zalvetor.Physical.Chains.Domain;

namespace DefaultCatalog
{
    /// <summary>
    /// Build tool: "DefaultCatalog source.txt catalog.s3db" writes the chain catalog that the text
    /// source describes (plugins, chains, devices with their default decoding method) through the
    /// catalog's own maps (006), the schema the program reads.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            File.Delete(args[1]);
            var plugins = new Dictionary<string, PluginDefinition>();
            var chains = new Dictionary<string, ChainDefinition>();
            using (var catalog = new ChainRepositoryService(string.Format(ChainRepositoryService.SQLITE_DB_CONNECTIONSTRING, args[1]), false, true))
            {
                foreach (var line in File.ReadAllLines(args[0]).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
                {
                    var fields = line.Split('|').Select(f => f.Trim()).ToArray();
                    switch (fields[0])
                    {
                        case "plugin":
                            catalog.UpdateEntity(plugins[fields[1]] = new NativePluginDefinition { Name = fields[1], AssemblyName = fields[2] });
                            break;
                        case "chain":
                            var chain = new ZalvetorChainDefinition { Name = fields[1] };
                            foreach (var name in fields[2].Split(','))
                            {
                                chain.AddPluginToChain(plugins[name.Trim()]);
                            }
                            catalog.UpdateEntity(chains[fields[1]] = chain);
                            break;
                        case "device":
                            // The default decoding method, which ChainService takes when none matches the extraction.
                            var method = new DecodingMethodDefinition { Name = fields[1] + " - Legacy", ExtractionType = ExtractionTypeEnum.Legacy };
                            method.AddChain(chains[fields[4]]);
                            method.SelectedChain = chains[fields[4]];
                            var device = new DeviceDefinition { Name = fields[1], Vendor = fields[2], Model = fields[3], UniqueId = new Guid(fields[5]) };
                            device.AddDecodingMethod(method);
                            catalog.UpdateEntity(device);
                            break;
                        default:
                            throw new InvalidDataException("Unknown catalog line: " + line);
                    }
                }
            }
            return 0;
        }
    }
}
