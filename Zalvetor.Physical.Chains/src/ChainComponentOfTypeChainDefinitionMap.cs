/*
 * Maps the ChainDefinition that a chain-type component points to, fetched by outer join.
 */
using System.Linq;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping.Alterations;
using FluentNHibernate.Automapping;

namespace Zalvetor.Physical.Chains
{
    public class ChainComponentOfTypeChainDefinitionMap : IAutoMappingOverride<ChainComponentOfTypeChainDefinition>
    {
        public void Override(AutoMapping<ChainComponentOfTypeChainDefinition> mapping)
        {
            // Without Column, conventions name the key; Cascade.All also deletes the referenced
            // chain.
            mapping.References(c => c.ChainDefinition).Fetch.Join().Cascade.All();
        }
    }
}
