using System.Linq;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping.Alterations;
using FluentNHibernate.Automapping;

namespace Zalvetor.Physical.Chains
{
    public class ChainComponentOfTypePluginDefinitionMap : IAutoMappingOverride<ChainComponentOfTypePluginDefinition>
    {
        public void Override(AutoMapping<ChainComponentOfTypePluginDefinition> mapping)
        {
            // Not lazy: with join fetching off (see ChainRepositoryService) a lazy reference is a
            // proxy of the base PluginDefinition, and callers tell plugin kinds apart by their type.
            mapping.References(c => c.PluginDefinition).Not.LazyLoad().Fetch.Join().Cascade.All();
            // AllDeleteOrphan: removing a parameter from this collection deletes its row. The
            // parameter's own reference writes the key column.
            mapping.HasMany(c => c.Parameters).KeyColumn("ChainComponentOfTypePluginDefinitionId").LazyLoad().
                Cascade.AllDeleteOrphan().Inverse().Fetch.Join();
        }
    }
}
