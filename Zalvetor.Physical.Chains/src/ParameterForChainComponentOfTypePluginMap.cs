/*
 * Maps a plugin-type component's parameter back to its component.
 */
using System.Linq;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping.Alterations;
using FluentNHibernate.Automapping;

namespace Zalvetor.Physical.Chains
{
    public class ParameterForChainComponentOfTypePluginMap : IAutoMappingOverride<ParameterForChainComponentOfTypePlugin>
    {
        public void Override(AutoMapping<ParameterForChainComponentOfTypePlugin> mapping)
        {
            // Writes the key that the inverse Parameters in
            // ChainComponentOfTypePluginDefinitionMap reads; with no cascade, saving a parameter
            // does not save its component.
            mapping.References(c => c.ChainComponentOfTypePluginDefinition).Column("ChainComponentOfTypePluginDefinitionId").Fetch.Join();
        }
    }
}
