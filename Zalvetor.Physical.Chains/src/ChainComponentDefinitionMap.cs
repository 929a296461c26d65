/*
 * Maps a component's OwnerChain as a joined many-to-one on ChainId, the key ChainDefinitionMap's
 * collections read, cascading save, update and delete to the chain.
 */
using System.Linq;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping.Alterations;
using FluentNHibernate.Automapping;

namespace Zalvetor.Physical.Chains
{
    public class ChainComponentDefinitionMap : IAutoMappingOverride<ChainComponentDefinition>
    {
        public void Override(AutoMapping<ChainComponentDefinition> mapping)
        {
            mapping.References(c => c.OwnerChain).Column("ChainId").Cascade.All().Fetch.Join();
        }
    }
}
