/*
 * Maps a chain's two child collections, both keyed on ChainId.
 */
using System.Linq;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping.Alterations;
using FluentNHibernate.Automapping;

namespace Zalvetor.Physical.Chains
{
    public  class ChainDefinitionMap : IAutoMappingOverride<ChainDefinition>
    {
        public void Override(AutoMapping<ChainDefinition> mapping)
        {
            // Inverse, so ChainId is written by the references in ChainComponentDefinitionMap and
            // DecodingMethodChainConnectorMap; Cascade.All saves and deletes members with the
            // chain.
            mapping.HasMany(c => c.DecodingMethods).KeyColumn("ChainId").LazyLoad().Cascade.All().Inverse().Fetch.Join();
            mapping.HasMany(c => c.Calls).KeyColumn("ChainId").LazyLoad().Cascade.All().Inverse().Fetch.Join();
        }
    }
}
