/*
 * Maps a decoding method's three inverse collections, each keyed on DecodingMethodId and cascading
 * every operation to its members.
 */
using System.Linq;
using Zalvetor.Physical.Chains.Domain;
using FluentNHibernate.Automapping.Alterations;
using FluentNHibernate.Automapping;

namespace Zalvetor.Physical.Chains
{
    public class DecodingMethodDefinitionMap : IAutoMappingOverride<DecodingMethodDefinition>
    {
        public void Override(AutoMapping<DecodingMethodDefinition> mapping)
        {
            // DeviceDecodingMethodConnectorMap writes this key; Not.KeyNullable makes the column
            // non-null.
            mapping.HasMany(c => c.Devices).
                KeyColumn("DecodingMethodId").Not.KeyNullable().LazyLoad().Cascade.All().Inverse().Fetch.Join();
            // DecodingMethodChainConnectorMap writes DecodingMethodId for this collection.
            mapping.HasMany(c => c.Chains).KeyColumn("DecodingMethodId").Not.KeyNullable().
                LazyLoad().Cascade.All().Inverse().Fetch.Join();
            mapping.HasMany(c => c.Applications).KeyColumn("DecodingMethodId").Not.KeyNullable().
                LazyLoad().Cascade.All().Inverse().Fetch.Join();

        }
    }
}
