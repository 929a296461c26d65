using System.Linq;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping.Alterations;
using FluentNHibernate.Automapping;

namespace Zalvetor.Physical.Chains
{
    public class ParameterForPluginDefinitionMap : IAutoMappingOverride<ParameterForPluginDefinition>
    {
        public void Override(AutoMapping<ParameterForPluginDefinition> mapping)
        {
            // This writes PluginId, the key PluginMap.Parameters loads by, and cascades saves and
            // updates to the plugin.
            mapping.References(c => c.PluginDefinition).Column("PluginId").Fetch.Join().Cascade.SaveUpdate();
        }
    }
}
