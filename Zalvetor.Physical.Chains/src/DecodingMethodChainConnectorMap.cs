/*
 * Maps the link between a chain and a decoding method as two joined many-to-ones writing ChainId
 * and DecodingMethodId.
 */
using System.Linq;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping.Alterations;
using FluentNHibernate.Automapping;

namespace Zalvetor.Physical.Chains
{
    public class DecodingMethodChainConnectorMap : IAutoMappingOverride<DecodingMethodChainConnector>
    {
        public void Override(AutoMapping<DecodingMethodChainConnector> mapping)
        {
            // Cascade.All on both ends: deleting a connector also deletes its chain and decoding
            // method.
            mapping.References(c => c.ChainDefinition).Column("ChainId").Cascade.All().Fetch.Join();
            mapping.References(c => c.DecodingMethod).Column("DecodingMethodId").Cascade.All().Fetch.Join();
        }
    }
}
