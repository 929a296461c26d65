/*
 * Builds the report section that lists the plugins used by the project's executed chains. HasData
 * reports whether any executed chain contains at least one plugin, and GenerateInternal then
 * yields a caption followed by a single table. The table has one row per distinct plugin, with a
 * counter column, the name stacked over its description, then author and version.
 */
using System.Linq;

using Zalvetor.Physical.Chains.Domain;

using Common.Resources;

using Logic.Chains;

using Reports.NewDocumentReport.Columns;
using Reports.NewDocumentReport.Elements;
using Reports.NewDocumentReport.Elements.Collections;
using Reports.NewDocumentReport.Elements.Specialized;
using Reports.NewDocumentReport.Elements.Strings;
using Reports.NewDocumentReport.Generators;
using Reports.NewDocumentReport.Generators.Tables;

namespace Reports.NewDocumentReport.Structure
{
    internal class PluginsGenerator : Generator<PluginDefinition>
    {
        protected override bool HasData(StructureDocumentReport report)
        {
            // Any stops at the first plugin found, so the chains are not fully walked just to test
            // for data.
            return report.Set.Project.ExecutedChains.Cast<ChainStatus>().SelectMany(i => i.ChainDef.GetPluginsInChain()).Any();
        }

        protected override System.Collections.Generic.IEnumerable<IElement> GenerateInternal(StructureDocumentReport documentReport)
        {
            var chainStatuses = documentReport.Set.Project.ExecutedChains.Cast<ChainStatus>();
            // Distinct relies on PluginDefinition's equality, so a plugin used by several chains
            // gives one row.
            var plugins = chainStatuses.SelectMany(i => i.ChainDef.GetPluginsInChain()).Distinct().ToList();

            // With no plugins nothing is yielded, not even the caption.
            if (plugins.Any())
            {
                yield return new Elements.Specialized.Caption(ResourceService.GetString("GlobalPlugins"), 0);

                var columns = new ITableColumn[]
                {
                    new CounterColumn(),
                    new TableColumn<PluginDefinition, Stack>(ResourceService.GetString("GlobalName"), p => new Stack(new Strong(p.Name), new Small(p.Description)), 0),
                    new TableColumn<PluginDefinition, StringElement>(ResourceService.GetString("AddRemovePluginsPluginAuthor"), p => new StringElement(p.Author), 200),
                    new TableColumn<PluginDefinition, StringElement>(ResourceService.GetString("AddRemovePluginsPluginVersion"), p => new StringElement(p.Version), 200),
                };

                var table = new Table<PluginDefinition>(columns);

                yield return table.Generate(plugins, false);
            }
        }
    }
}
